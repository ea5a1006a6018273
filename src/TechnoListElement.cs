/*
 * Shows one technology as a row in TechnoWindow's list, with its name, big icon, level badge and a
 * warning marker. The warning marker appears while an upgrade for the current tank has been
 * delivered but not yet equipped. Clicking the row asks the shared TechnoWindow to select that
 * technology.
 */
using UnityEngine;
using UnityEngine.UI;


public class TechnoListElement : MonoBehaviour
{
    /// <summary>
    /// TechnoWindow.Show assigns this shared reference before any row can be clicked.
    /// </summary>
    public static TechnoWindow TechnoWindow;

    public Text Name;
    public Image Icon;
    public GameObject Warning;
    public Image LevelIcon;

    public bool Interactable = true;

    private Technology technology;

    public Technology Technology
    {
        get { return technology; }
    }
    
    /// <summary>
    /// The level is shifted down by one to get an icon index. Level 0 hides the badge, and level 1
    /// uses LevelIcons[0]. Indexes past the end reuse the last icon.
    /// </summary>
    public void Show(Technology technology, int level, bool interactable = true)
    {
        this.technology = technology;
        level--;
        Name.text = Localizator.s(technology.Name);
        Icon.sprite = technology.BigIcon;
        if (level < 0)
        {
            LevelIcon.gameObject.SetActive(false);
        }
        else
        {
            LevelIcon.gameObject.SetActive(true);
            LevelIcon.sprite = TechnologiesList.Instance.LevelIcons[(level >= TechnologiesList.Instance.LevelIcons.Length ? TechnologiesList.Instance.LevelIcons.Length - 1 : level)];
        }
        Interactable = interactable;
        RefreshWarning();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Clicks on rows marked not interactable are ignored, with no sound.
    /// </summary>
    public void Click()
    {
        if (!Interactable)
            return;
        Dordevel.SoundManager.PlayClick();
        TechnoWindow.Refresh(technology);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The warning is cleared when no technology has been assigned yet.
    /// </summary>
    public void RefreshWarning()
    {
        bool warning = false;
        if (technology != null)
            for (int i = 0; i < StaticData.TechnologiesDelivered.Count; i++)
                if (StaticData.TechnologiesDelivered[i].Key == technology.ID && StaticData.TechnologiesDelivered[i].Value == StaticData.PlayerParams.TankID)
                {
                    warning = true;
                    break;
                }
        Warning.SetActive(warning);
    }
}
