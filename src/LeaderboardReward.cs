using UnityEngine;
using UnityEngine.UI;

/// <summary>A reward band of the week league: the league it leads to and the experience and crystals it pays.</summary>
public class LeaderboardReward : MonoBehaviour
{
    public Image Icon;
    public Text Experience;
    public Text Crystals;

    public void Show(Sprite icon, int experience, int crystals)
    {
        Icon.sprite = icon;
        Icon.gameObject.SetActive(icon != null);
        Experience.text = "+" + experience;
        Experience.gameObject.SetActive(experience > 0);
        Crystals.text = "+" + crystals;
        Crystals.gameObject.SetActive(crystals > 0);
        gameObject.SetActive(true);
    }
}
