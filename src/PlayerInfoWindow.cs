/*
 * Screen that shows the local player's profile: flag, name, rank, level progress, stats from
 * PlayerStatsCounter and the current tank. All of these are read fresh each time Show runs, before
 * the base screen is shown. ShowNameChangeWindow opens the name window and logs an analytics event
 * with stats as its source.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoWindow : Dordevel.UI.AbstractScreen
{
	public Image PlayerFlag;
	public NameTextField PlayerName;
	public Image RankIcon;
	public Text RankName;
	public Image TankIcon;
	public Text TankName;

	public Text LevelText;
	public Text ExpText;
	public Text ExpLeft;
	public Image ExpFill;

	public Text Fights;
	public Text Deaths;
	public Text Kills;
	public Text Wins;
	public Text Accus;
	public Text Effecs;

	public override void Show(object[] args = null)
	{
		PlayerFlag.sprite = CountryFlagsList.GetFlag(StaticData.PlayerParams.Region);
		PlayerName.text = StaticData.PlayerParams.Name;

		RankInfo info = RankList.GetRankInfo(StaticData.PlayerParams.Level);
		RankIcon.sprite = info.Icon;
		RankName.text = Localizator.s(info.Name);

		// Unlike the popup, this screen uses the Experience param directly as progress within the
		// current level.
		int exp2CurrentLevel = (int)PlayerInfo.Get(PlayerInfo.Param.Experience);
		int exp2NextLevel = (int)Constants.ExpToLevel(StaticData.PlayerParams.Level + 1);
		ExpText.text = exp2CurrentLevel + "/" + exp2NextLevel;
		ExpLeft.text = (exp2NextLevel - exp2CurrentLevel).ToString();
		LevelText.text = Localizator.s("Lv") + ". " + StaticData.PlayerParams.Level;
		ExpFill.fillAmount = (float)exp2CurrentLevel / exp2NextLevel;

		Kills.text = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill).ToString("F0");
		Deaths.text = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Death).ToString("F0");
		Fights.text = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart).ToString("F0");
		Wins.text = PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchWon).ToString("F0");

		// Accuracy is hits over shots, shown as a percentage; with no shots it shows 0% instead of
		// dividing by zero.
		if (PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletShot) > 0)
			Accus.text = (PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletHit) / PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.BulletShot)).ToString("P0");
		else
			Accus.text = "0%";

		// Shows kills per death with one decimal place; zero deaths shows 0.0.
		if (PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Death) > 0)
			Effecs.text = (PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill) / PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Death)).ToString("F1");
		else
			Effecs.text = "0.0";

		TankParams tank = TankParamsList.GetTank(StaticData.PlayerParams.TankID);
		TankIcon.sprite = tank.Icon;
		TankName.text = Localizator.s(tank.Name);

		base.Show(args);
	}

	public void ShowNameChangeWindow()
	{
		Dordevel.UI.ScreenController.Show<PlayerNameWindow>();

        Amplitude.Instance.logEvent("name_window_open", new Dictionary<string, object> { 
                        { "from", "stats"},
        });

    }
}
