/*
 * Level-up popup that walks the player through up to four panels: rank and resource rewards,
 * technologies, tanks and maps. Show resets every panel with Init, which decides whether that
 * panel has content and sets its Active flag, then saves data and logs a level_up event. Each
 * NextStep call plays a DOTween sequence that fades or scales out the previous panel and brings in
 * the first panel still Active, whose Showed clears its flag. Once no panel is Active the popup
 * hides. Every step goes through the shared stepSequence, which is killed before a new one is
 * built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelUpWindow : BasePopup
{
    [SerializeField]
    Animation lightAnimation;
    [SerializeField]
    Text levelText;
    [SerializeField]
    LevelUpWindowRewardsField rewards;
    [SerializeField]
    LevelUpWindowTechnologies technologies;
    [SerializeField]
    LevelUpWindowTanks tanks;
    [SerializeField]
    LevelUpWindowMaps maps;

    /// <summary>
    /// Cached in Awake so the steps can fade panels by alpha; the panels stay active and are hidden
    /// by alpha or scale instead.
    /// </summary>
    CanvasGroup lightAnimationCanvasGroup, rewardsCanvasGroup, technologiesCanvasGroup, tankCanvasGroup, mapCanvasGroup;

    private Sequence stepSequence;

    private void Awake()
    {
        lightAnimationCanvasGroup = lightAnimation.GetComponent<CanvasGroup>();
        rewardsCanvasGroup = rewards.GetComponent<CanvasGroup>();
        technologiesCanvasGroup = technologies.GetComponent<CanvasGroup>();
        tankCanvasGroup = tanks.GetComponent<CanvasGroup>();
        mapCanvasGroup = maps.GetComponent<CanvasGroup>();

        lightAnimationCanvasGroup.gameObject.SetActive(true);
        rewardsCanvasGroup.gameObject.SetActive(true);
        technologiesCanvasGroup.gameObject.SetActive(true);
        tankCanvasGroup.gameObject.SetActive(true);
        mapCanvasGroup.gameObject.SetActive(true);
    }

    public void Show(System.Action onHide)
    {
        OnHide = onHide;
        Show();
    }

    public override void Show()
    {
        // Stops a sequence left from an earlier showing so its tweens cannot overwrite the reset
        // values below.
        if (stepSequence != null)
            stepSequence.Kill();

        levelText.text = StaticData.PlayerParams.Level.ToString();

        Dordevel.UI.ScreenController.Show<HungarTopBar>();

        //reset
        lightAnimationCanvasGroup.alpha = 1;
        lightAnimation.transform.localScale = Vector3.one;
        
        rewards.Init();
        // Rewards start at zero scale and the other panels at zero alpha; the first NextStep grows
        // rewards to full size while the light shrinks to half.
        rewards.transform.localScale = Vector3.zero;
        rewardsCanvasGroup.alpha = 1;
        
        technologies.Init();
        technologiesCanvasGroup.alpha = 0;
        
        tanks.Init();
        tankCanvasGroup.alpha = 0;
        
        maps.Init();
        mapCanvasGroup.alpha = 0;

        OnShow = () =>
        {
            MainShowAnimator.transform.localScale = Vector3.one;
            lightAnimation.Play();
        };
        base.Show();

        // Saves after the Init calls, since the rewards panel's Init has already added fuel, money
        // and crystals to the player.
        StaticData.Save();

        Dordevel.SoundManager.Play("level_up_window");

        Amplitude.Instance.logEvent("level_up", new Dictionary<string, object>()
		{
			{"level", StaticData.PlayerParams.Level},
			{"name", StaticData.PlayerParams.Name},
			{"country", StaticData.PlayerParams.Region},
			{"rank", RankList.GetRankInfo(StaticData.PlayerParams.Level).Name}
		});

    }

    public void NextStep()
    {
        // Kill(true) completes the running step first, so its fades reach their end alpha before
        // the branches below read it.
        if (stepSequence != null)
            stepSequence.Kill(true);

        // Panels are tried in a fixed order, and Showed clears the chosen panel's flag, so the
        // next call moves on to the next active one. For example, with only tanks active,
        // technologies alpha is still 0, so the tanks branch fades out the light and rewards
        // instead.
        if (rewards.Active)
        {
            stepSequence = DOTween.Sequence();
            stepSequence.Append(lightAnimation.transform.DOScale(0.5f, 0.2f));
            stepSequence.Join(rewards.transform.DOScale(1f, 0.2f));
            rewards.Showed();
            // SetUpdate(true) runs the tweens independent of Time.timeScale.
            stepSequence.SetUpdate(true).Play();
        }
        else if (technologies.Active)
        {
            stepSequence = DOTween.Sequence();
            stepSequence.Append(lightAnimationCanvasGroup.DOFade(0, 0.2f));
            stepSequence.Join(rewardsCanvasGroup.DOFade(0, 0.2f));
            stepSequence.Append(technologiesCanvasGroup.DOFade(1, 0.2f));
            technologies.Showed();
            stepSequence.SetUpdate(true).Play();
        }
        else if (tanks.Active)
        {
            stepSequence = DOTween.Sequence();
            if (technologiesCanvasGroup.alpha > 0)
                stepSequence.Append(technologiesCanvasGroup.DOFade(0, 0.2f));
            else
            {
                stepSequence.Append(lightAnimationCanvasGroup.DOFade(0, 0.2f));
                stepSequence.Join(rewardsCanvasGroup.DOFade(0, 0.2f));
            }
            stepSequence.Append(tankCanvasGroup.DOFade(1, 0.2f));
            tanks.Showed();
            stepSequence.SetUpdate(true).Play();
        }
        else if (maps.Active)
        {
            stepSequence = DOTween.Sequence();
            if (technologiesCanvasGroup.alpha > 0)
                stepSequence.Append(technologiesCanvasGroup.DOFade(0, 0.2f));
            else if (tankCanvasGroup.alpha > 0)
                stepSequence.Append(tankCanvasGroup.DOFade(0, 0.2f));
            else
            {
                stepSequence.Append(lightAnimationCanvasGroup.DOFade(0, 0.2f));
                stepSequence.Join(rewardsCanvasGroup.DOFade(0, 0.2f));
            }
            stepSequence.Append(mapCanvasGroup.DOFade(1, 0.2f));
            maps.Showed();
            stepSequence.SetUpdate(true).Play();
        }
        else
            Hide();
    }

    public void Hide()
    {
        Hide(null);
    }
}
