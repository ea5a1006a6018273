/*
 * Shows the popup that confirms an installed technology upgrade, with a bar, a number and a
 * "+delta" for the one tank stat the upgrade affects. The overload that takes a Technology works
 * out the stat values before and after the upgrade. It passes them to the overload that fills in
 * the widgets. Once the BasePopup has finished showing, StartAnimation runs the arrow and delta
 * animations and a two-second timer that moves the number and the green bar from the old value to
 * the new one. SetValues is the only place that writes the bars and the value text.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TechnoEquipedPopup : MonoBehaviour
{
    public Image TankPartIcon;
    public Animation UpArrow;
    public Text LevelText;
    public Image StatIcon;
    public Text StatName;
    public Text StatValue;
    public Text StatDelta;

    public Image FillGreen;
    public Image FillOrange;

    public Animation StatDeltaAnimation;

    /// <summary>
    /// This is the BasePopup on the same GameObject. It is fetched once in Init; if it is missing,
    /// Show and Hide activate and deactivate the GameObject directly.
    /// </summary>
    BasePopup animator;

    private bool initialized = false;

	/// <summary>
	/// Init can be called more than once, because the initialized flag makes every later call
	/// return at once. Show calls Init itself, so the popup works even if nothing called Init
	/// first.
	/// </summary>
	public void Init ()
	{
        if (initialized)
        {
            return;
        }
        animator = GetComponent<BasePopup>();
        animator.Init(false);
        animator.InstantHide();
        initialized = true;
	}

    /// <summary>
    /// The stored level for tech.ID is expected to already include the new upgrade. The
    /// previous-levels array copies the current levels and lowers only that entry by one, so the
    /// two TankParamsManager instances give the before and after values for the same tank. Both
    /// values are divided by the stat's reference Value from TankParamsList, which turns them into
    /// bar fractions.
    /// </summary>
    public void Show(Technology tech, int level)
    {
        TankParamsManager upgradedTankParams = new TankParamsManager(StaticData.PlayerParams.TankID, StaticData.Technologies[StaticData.PlayerParams.TankID]);
        int[] previousTech = new int[StaticData.Technologies[StaticData.PlayerParams.TankID].Length];
        for (int i = 0; i < previousTech.Length; i++)
        {
            previousTech[i] = StaticData.Technologies[StaticData.PlayerParams.TankID][i];
            if (i == tech.ID)
                --previousTech[i];
        }

        TankParamsManager previousTankParams = new TankParamsManager(StaticData.PlayerParams.TankID, previousTech);

        TankStat.StatType stat;
        // Each technology type maps to exactly one stat. A type not listed here falls back to
        // Health.
        switch (tech.TechnoType)
        {
            case Technology.Type.Armor:
                stat = TankStat.StatType.Health;
                break;
            case Technology.Type.Engine:
                stat = TankStat.StatType.Speed;
                break;
            case Technology.Type.Gun:
                stat = TankStat.StatType.Damage;
                break;
            case Technology.Type.Tower:
                stat = TankStat.StatType.ShootSpeed;
                break;
            case Technology.Type.Track:
                stat = TankStat.StatType.Mobility;
                break;
            default:
                stat = TankStat.StatType.Health;
                break;
        }
        TankStatWithIcon value = TankParamsList.GetTankStat(stat);

        // ShootSpeed is shown inverted, as one minus the ratio. For example, a GetValue of 0.3
        // against a reference Value of 1.2 gives 1 - 0.25 = 0.75, so a smaller raw value fills
        // more of the bar.
        if (stat == TankStat.StatType.ShootSpeed)
        {
            Show(tech.BigIcon, level, Localizator.s(value.Type.ToString()), 1f - previousTankParams.GetValue(stat) / value.Value, 1f - upgradedTankParams.GetValue(stat) / value.Value, value.Icon);
        }
        else
        {
            Show(tech.BigIcon, level, Localizator.s(value.Type.ToString()), previousTankParams.GetValue(stat) / value.Value, upgradedTankParams.GetValue(stat) / value.Value, value.Icon);
        }
    }

    /// <summary>
    /// The value and newValue arguments are bar fractions. The text shows them times 1000 with no
    /// decimals, so a fraction of 0.45 reads "450".
    /// </summary>
    public void Show(Sprite partIcon, int level, string statName, float value, float newValue, Sprite statIcon)
    {
        Init();
        TankPartIcon.sprite = partIcon;
        UpArrow.gameObject.SetActive(false);
        LevelText.text = Localizator.s("level").ToUpper() + " " + level;
        StatIcon.sprite = statIcon;
        StatName.text = statName;
        SetValues(value, newValue);
        // The delta uses the same scale. For example, going from 0.45 to 0.5 gives (0.05 * 1000)
        // formatted "F0", which reads "+50".
        StatDelta.text = "+" + ((newValue - value) * 1000).ToString("F0");
        // Alpha is forced back to 1, so the delta text starts fully visible no matter what an
        // earlier run left on its color.
        Color color = StatDelta.color;
        color.a = 1f;
        StatDelta.color = color;
        StatDelta.gameObject.SetActive(true);
        // FillOrange is re-enabled here because SetValues deactivates it whenever the old value is
        // not below the new one, which includes the final step of the previous animation.
        FillOrange.gameObject.SetActive(true);
        if (animator != null)
        {
            // The animation is deferred to the popup's OnShow callback, so it starts only after
            // the show transition. Without a BasePopup it starts at once.
            animator.OnShow = () => { StartAnimation(value, newValue); };
            animator.Show();
        }
        else
        {
            gameObject.SetActive(true);
            StartAnimation(value, newValue);
        }
    }

    private void StartAnimation(float value, float newValue)
    {
        UpArrow.gameObject.SetActive(true);
        UpArrow.Play();
        // The timer runs for 2. In its per-tick callback the time argument maps 2 to the old value
        // and 0 to the new one, moving linearly between them. The completion callback pins both
        // arguments to newValue, which also hides the orange fill.
        Timer.StartTimer(2, () => { SetValues(newValue, newValue); }, true, time => { SetValues(value + (newValue - value) * (1 - time / 2), newValue); });
        StatDeltaAnimation.Play();
    }

    /// <summary>
    /// When the value is still below the target, green shows the current value and orange shows the
    /// target. Otherwise only green remains, because orange is switched off.
    /// </summary>
    private void SetValues(float value, float newValue)
    {
        if (value < newValue)
        {
            StatValue.text = (value * 1000).ToString("F0");
            FillGreen.fillAmount = value;
            FillOrange.fillAmount = newValue;
        }
        else
        {
            FillOrange.gameObject.SetActive(false);
            StatValue.text = (value * 1000).ToString("F0");
            FillGreen.fillAmount = value;
        }
    }

    public void Hide()
    {
        if (animator != null)
        {
            animator.Hide(null);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
