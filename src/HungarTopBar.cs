/*
 * Runs the menu's top panel, which shows the player's name, experience, level, rank and league. It
 * also swaps the back, leaderboard and premium buttons whenever the current screen changes.
 * RefreshBackButton runs on every screen change and on each Show, so the buttons always match the
 * current screen and tutorial state.
 */
using UnityEngine;
using Dordevel.UI;
using UnityEngine.UI;

public class HungarTopBar : AbstractPanel
{
	public HungarBottomBar HungarBottomBar;
    public HungarTopBarNameField PlayerName;

    public ElementAnimator PremButton;
    /// <summary>
    /// The bottom bar is kept as an IScreen so it can be compared directly with the screen reported
    /// by ScreenController.
    /// </summary>
    private IScreen _hungarBottomBar;

    public Image ExpFill;
	public Text LevelText;
	public Image PlayerRankIcon;
	public Image PlayerLeagueIcon;

    public AnimatedButton BackButton;
    public AnimatedButton LeaderboardButton;

    void Start()
	{
		ScreenController.CurrentScreenChanged.AddListener(RefreshBackButton);
		_hungarBottomBar = HungarBottomBar;
        PremButton.Init(false);
        PremButton.InstantHide();
        // Applies the button state for the screen that is current when the panel starts.
        RefreshBackButton(ScreenController.GetCurrentScreen());
	}

    private void RefreshBackButton(IScreen screen)
	{
		// During the tutorial the back button is visible but disabled, whatever screen is shown.
		if (HungarTutorial.isActive)
		{
			BackButton.interactable = false;
			BackButton.gameObject.SetActive(true);
			LeaderboardButton.gameObject.SetActive(false);
            PremButton.InstantHide();
        }
		else if (screen != _hungarBottomBar)
		{
			BackButton.interactable = true;
			BackButton.gameObject.SetActive(true);
			LeaderboardButton.gameObject.SetActive(false);
            // Hide is called only while the premium button is active and enabled.
            if (PremButton.isActiveAndEnabled)
            {
                PremButton.Hide();
            }
		}
		else
		{
			BackButton.gameObject.SetActive(false);
			LeaderboardButton.gameObject.SetActive(true);
            // On the bottom bar, the premium button appears only once this saved key exists.
            if (Dordevel.SavePrefs.HasKey("PremiumTutorial_complete", false))
            {
                PremButton.Show();
            }
		}
	}

	public void Back()
	{
        ScreenController.GoBack();
	}

    public void Leaderboard()
    {
        ScreenController.Show<LeaderboardWindow>();
    }

    public void Settings()
    {
        SettingsWindow.Show();
    }

    public void Shop()
    {
        ScreenController.Show<ShopWindow>();
    }

    public void PremiumShop()
    {
        ScreenController.Show<PremiumShopWindow>();
    }

    public void PlayerInfo()
    {
        ScreenController.Show<PlayerInfoWindow>();
    }

    public override void Show(object[] args = null)
    {
        PlayerName.Refresh();
        // The fill shows current experience as a share of the experience needed for the next
        // level.
        ExpFill.fillAmount = global::PlayerInfo.Get(global::PlayerInfo.Param.Experience) / Constants.ExpToLevel(StaticData.PlayerParams.Level + 1);
        LevelText.text = Localizator.s("Lv") + ". " + StaticData.PlayerParams.Level;
        PlayerRankIcon.sprite = RankList.GetRankInfo(StaticData.PlayerParams.Level).Icon;
        PlayerLeagueIcon.sprite = LeagueList.GetLeague(StaticData.PlayerParams.League).Icon;
        // The buttons are refreshed before the base panel is shown.
        RefreshBackButton(ScreenController.GetCurrentScreen());
        base.Show(args);
    }
}
