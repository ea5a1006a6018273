using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The deathmatch scoreboard and clock. While a match runs it keeps each tank's score, kills, deaths and
/// damage (percent of the victim's health, each percent also Constants.SCORE_BY_DAMAGE points). It shows
/// the tanks connecting before the match, runs the match timer, offers a restore after the player's death
/// and shows the result, paying the rewards (score times MoneyPerScore and ExpPerScore, raised by the
/// mission's bonus) once.
/// </summary>
public class DeathmatchStatistics : MonoBehaviour
{
    public enum StatParamType { Score, Kill, Death, Damage }

    public float MatchTime = 180f;
    public float ConnectTime = 2f;
    public float MoneyPerScore = 0.5f;
    public float ExpPerScore = 1f;
    public GameObject Table;
    public Text Title;
    public Text Names;
    public Text Scores;
    public Text Kills;
    public Text Deaths;
    public GameObject RestoreButton;
    public Text RestorePrice;
    public GameObject Result;
    public Text MoneyText;
    public Text ExpText;
    public GameWonWindowMedals Medals;

    static DeathmatchStatistics _instance;
    static Dictionary<MapActiveObject, float[]> _stats = new Dictionary<MapActiveObject, float[]>();
    Timer _matchTimer;
    bool _resultShown;

    void Awake()
    {
        _instance = this;
        Table.SetActive(false);
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public static void AddValue(MapActiveObject target, StatParamType type, float value)
    {
        if (!GameController.isGame || target == null)
            return;
        float[] values;
        if (!_stats.TryGetValue(target, out values))
            _stats[target] = values = new float[4];
        values[(int)type] += value;
        if (type == StatParamType.Damage)
            values[(int)StatParamType.Score] += value * Constants.SCORE_BY_DAMAGE;
    }

    public static float GetValue(MapActiveObject target, StatParamType type)
    {
        float[] values;
        return target != null && _stats.TryGetValue(target, out values) ? values[(int)type] : 0f;
    }

    /// <summary>
    /// The player's score less the best of the others': positive while the player leads.
    /// </summary>
    public static float GetScoreToSecond()
    {
        float best = 0f;
        foreach (var tank in WorldController.TankDuelistMapActiveList)
            best = Mathf.Max(best, GetValue(tank, StatParamType.Score));
        return GetValue(WorldController.PlayerMachine, StatParamType.Score) - best;
    }

    /// <summary>
    /// Clears the scores and starts the match clock, which runs on game time.
    /// </summary>
    public static void StartMatch()
    {
        _stats.Clear();
        if (_instance == null)
            return;
        _instance._resultShown = false;
        _instance.Table.SetActive(false);
        if (_instance._matchTimer != null)
            _instance._matchTimer.Stop();
        var topPanel = WorldController.FightUi.TopPanel;
        topPanel.SetTime(_instance.MatchTime);
        _instance._matchTimer = Timer.StartTimer(_instance.MatchTime, TimeOver, false, topPanel.SetTime);
    }

    static void TimeOver()
    {
        if (GameController.isGame)
            GameController.instance.GameOver();
    }

    /// <summary>
    /// The tanks join the table one by one in real time; then the table closes and time runs.
    /// </summary>
    public static void ShowConnect()
    {
        if (_instance != null)
            _instance.StartCoroutine(_instance.Connect());
    }

    IEnumerator Connect()
    {
        int count = WorldController.TankDuelistMapActiveList.Count + 1;
        Result.SetActive(false);
        RestoreButton.SetActive(false);
        Table.SetActive(true);
        for (int i = 1; i <= count; i++)
        {
            Fill(Localizator.s("connecting"), i);
            yield return new WaitForSecondsRealtime(ConnectTime / count);
        }
        Table.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// After the player's death: the table, with a restore for Constants.RESTORE_PRICE crystals.
    /// </summary>
    public static void ShowRestore()
    {
        if (_instance == null || !GameController.isGame || WorldController.PlayerMachine.isActive)
            return;
        _instance.Fill(Localizator.s("YouDead"));
        _instance.RestorePrice.text = Constants.RESTORE_PRICE.ToString();
        _instance.RestoreButton.SetActive(true);
        _instance.Table.SetActive(true);
    }

    // The restore button: the player's tank is back at once.
    public void Restore()
    {
        if (!GameController.isGame || WorldController.PlayerMachine.isActive)
            return;
        if (!PlayerInfo.Check(PlayerInfo.Param.PremiumMoney, Constants.RESTORE_PRICE))
        {
            PopupWindow.Show(Localizator.s("no_gold"), Localizator.s("no_gold_message"));
            return;
        }
        PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, -Constants.RESTORE_PRICE);
        GameController.instance.DuelResp.Resp(WorldController.PlayerMachine, 0f, HideStatic);
    }

    public static void HideStatic()
    {
        if (_instance != null && !_instance._resultShown)
            _instance.Table.SetActive(false);
    }

    /// <summary>
    /// The respawn countdown on the table.
    /// </summary>
    public static void SetTimerText(float time)
    {
        if (_instance != null && !_instance._resultShown)
            _instance.Title.text = Localizator.s("respawn_in") + " " + Mathf.CeilToInt(time);
    }

    public static void ShowResult()
    {
        if (_instance != null && !_instance._resultShown)
            _instance.ShowResultScreen();
    }

    void ShowResultScreen()
    {
        _resultShown = true;
        if (_matchTimer != null)
            _matchTimer.Stop();
        var player = WorldController.PlayerMachine;
        float score = GetValue(player, StatParamType.Score);
        int place = 1 + WorldController.TankDuelistMapActiveList.Count(t => GetValue(t, StatParamType.Score) > score);
        bool won = place == 1;
        float koef = 1f + MissionData.Missions[StaticData.CurrentMission].BonusRewardCoef;
        var stats = GameController.GameStatsCounter;
        stats.Add(GameStatsCounter.StatType.MoneyGain, Mathf.Round(score * MoneyPerScore * koef));
        stats.Add(GameStatsCounter.StatType.ExperienceGain, Mathf.Round(score * ExpPerScore * koef));
        if (won)
            PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchWon, 1);
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.BulletShot, stats.GetStats(GameStatsCounter.StatType.ShootCount));
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.BulletHit, stats.GetStats(GameStatsCounter.StatType.HitCount));
        BotDifficulty.UpdateMatchHistory((int)GetValue(player, StatParamType.Kill), (int)GetValue(player, StatParamType.Death));
        FightMedals.WriteMedalsToStat();
        FightMedals.SendBattleAnalitic(won ? "win" : "lose");
        if (FightMedals.GetMedalsCounter() != null)
            Medals.Show(FightMedals.GetMedalsCounter(), FightMedals.GetMedalsSprite());
        PlayerStatsCounter.Save();
        StaticData.Save();

        WorldController.FightUi.Hide();
        Fill(won ? Localizator.s("victory") : Localizator.s("place") + " " + place);
        MoneyText.text = "+" + stats.GetStats(GameStatsCounter.StatType.MoneyGain).ToString("F0");
        ExpText.text = "+" + stats.GetStats(GameStatsCounter.StatType.ExperienceGain).ToString("F0");
        RestoreButton.SetActive(false);
        Result.SetActive(true);
        Table.SetActive(true);
    }

    // The result's button.
    public void ToGarage()
    {
        GameController.instance.Hungar();
    }

    // The first count tanks, best score first.
    void Fill(string title, int count = int.MaxValue)
    {
        var tanks = WorldController.TankDuelistMapActiveList.Prepend(WorldController.PlayerMachine).Take(count)
            .OrderByDescending(t => GetValue(t, StatParamType.Score)).ToList();
        Title.text = title;
        Names.text = string.Join("\n", tanks.Select(t => t.Name));
        Scores.text = Column(tanks, StatParamType.Score);
        Kills.text = Column(tanks, StatParamType.Kill);
        Deaths.text = Column(tanks, StatParamType.Death);
    }

    static string Column(List<MapActiveObject> tanks, StatParamType type)
    {
        return string.Join("\n", tanks.Select(t => GetValue(t, type).ToString("F0")));
    }
}
