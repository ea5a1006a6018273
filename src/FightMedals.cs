/*
 * Tracks kills per combatant to award score bonuses and on-screen medals, and runs the strip of
 * medal popups. FightMedalsCounter must be given every combatant through Init before AddKill is
 * called. Each kill adds score through DeathmatchStatistics and, for the current player only,
 * calls FightMedals.Show. FightMedals keeps one static instance that pools FightMedalsElement
 * popups: a medal goes to the next pooled element if that element is hidden, and otherwise into a
 * FIFO queue that elements drain through MedalReady as they hide. It also counts the medals
 * requested, which WriteMedalsToStat and SendBattleAnalitic read when a battle ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class FightMedalsCounter
{
    /// <summary>
    /// Per-combatant streak state: Kills counts kills since its last death, KillTimer is the
    /// 5-second window after its latest kill, and KilledBy is whoever last killed it, cleared once
    /// avenged.
    /// </summary>
    private class KillStats
    {
        public int Kills;
        public Timer KillTimer;
        public MapActiveObject KilledBy;
    }

    /// <summary>
    /// Gates AddKill and KilledBy, so calls made before Init or after Clear are ignored.
    /// </summary>
    private static bool _initialize;
    private static Dictionary<MapActiveObject, KillStats> _counter = null;

	public static void Init(MapActiveObject[] targets)
	{
	    // Clearing first means a repeated Init starts from an empty table; Dictionary.Add throws
	    // on a duplicate, so targets must not repeat.
	    Clear();
	    
		if(_counter == null)
			_counter = new Dictionary<MapActiveObject, KillStats>();

		for(int a = 0; a < targets.Length; a++)
		{
			_counter.Add(targets[a], new KillStats());
		}

	    _initialize = true;
	}

	public static void Clear()
	{
		if(_counter != null)
		{
			foreach(KeyValuePair<MapActiveObject, KillStats> item in _counter)
			{
				// Stops any streak timer that is still running before the entries are dropped.
				if(item.Value.KillTimer != null && item.Value.KillTimer.isActive)
					item.Value.KillTimer.Stop();
			}
			_counter.Clear();
		}
		_initialize = false;
	}

	/// <summary>
	/// sender is the killer and target is the victim, and either may be null; a non-null one must
	/// be a combatant passed to Init, or the dictionary indexer throws. The killer is handled
	/// before the victim, so the victim's KilledBy reflects this kill afterwards.
	/// </summary>
	public static void AddKill(MapActiveObject sender, MapActiveObject target)
	{
	    if (!_initialize)
	        return;
        
		if(sender != null)
		{
			KillStats stats = _counter[sender];
			bool currentPlayer = sender.Type == DestroybleObject.ObjectType.CurrentPlayer;

			// Every killer gets the score, but only the current player also sees the medal.
			if(currentPlayer)	FightMedals.Show(FightMedals.MedalType.Experience, Constants.SCORE_BY_KILL.ToString("F0"));
			DeathmatchStatistics.AddValue(sender, DeathmatchStatistics.StatParamType.Score, Constants.SCORE_BY_KILL);

			// Revenge means the victim is the one who last killed the sender; clearing KilledBy
			// makes it pay only once per death.
			if(target != null && target == stats.KilledBy)
			{
				if(currentPlayer)	FightMedals.Show(FightMedals.MedalType.Revenge, Constants.SCORE_BY_REVENGE.ToString("F0"));
				DeathmatchStatistics.AddValue(sender, DeathmatchStatistics.StatParamType.Score, Constants.SCORE_BY_REVENGE);
				stats.KilledBy = null;
			}

			// Kills counts kills since the sender's last death, and a double or triple medal also
			// needs the previous kill's timer to be active. Example: kills at 0s and 3s give Kills
			// 2 with the timer active, so a double kill; a second kill 8s after the first gives no
			// medal, because the timer has run out.
			stats.Kills++;
			if(stats.Kills > 1 && stats.KillTimer.isActive)
			{
				switch(stats.Kills)
				{
					case 2:	
						if(currentPlayer)	FightMedals.Show(FightMedals.MedalType.DoubleKill, Constants.SCORE_BY_DOUBLEKILL.ToString("F0"));
						DeathmatchStatistics.AddValue(sender, DeathmatchStatistics.StatParamType.Score, Constants.SCORE_BY_DOUBLEKILL);
						break;
					case 3:	
						if(currentPlayer)	FightMedals.Show(FightMedals.MedalType.TripleKill, Constants.SCORE_BY_TRIPLEKILL.ToString("F0"));
						DeathmatchStatistics.AddValue(sender, DeathmatchStatistics.StatParamType.Score, Constants.SCORE_BY_TRIPLEKILL);
						break;
				}
			}

			// Restarts the 5-second window from this kill; stopping the old timer first leaves at
			// most one timer running.
			if(stats.KillTimer != null && stats.KillTimer.isActive)
				stats.KillTimer.Stop();
			stats.KillTimer = Timer.StartTimer(5.0f);
			// Rampage checks only the count since the last death, not the timer, so it is earned
			// once per life, on the fifth kill.
			if(stats.Kills == 5)
			{
				if(currentPlayer)	FightMedals.Show(FightMedals.MedalType.Rampage, Constants.SCORE_BY_RAMPAGE.ToString("F0"));
				DeathmatchStatistics.AddValue(sender, DeathmatchStatistics.StatParamType.Score, Constants.SCORE_BY_RAMPAGE);
			}
		}
		
		// The victim's streak ends: its count is reset, its timer is stopped and its killer is
		// recorded for a later revenge check.
		if(target != null)
		{
			KillStats stats = _counter[target];
			stats.Kills = 0;
			if(stats.KillTimer != null && stats.KillTimer.isActive)
				stats.KillTimer.Stop();
			stats.KilledBy = sender;
		}
	}

	/// <summary>
	/// Returns null when the counter is uninitialised, when who is null or unknown, or when who has
	/// not been killed since its killer was last avenged.
	/// </summary>
	public static MapActiveObject KilledBy(MapActiveObject who)
	{
	    if (!_initialize || who == null || !_counter.ContainsKey(who))
	        return null;

	    return _counter[who].KilledBy;
	}
}

public class FightMedals : MonoBehaviour
{
    public enum MedalType
	{
		Experience,
		DoubleKill,
		TripleKill,
		CollectableItem,
		Rampage,
		Revenge,
		SniperKill,
		RamKill,
		None = -1
	}
	/// <summary>
	/// Inspector pairing of a medal type with its sprite; Init copies these pairs into lookup
	/// dictionaries.
	/// </summary>
	[Serializable] public	class MedalTypeIcon
	{
		public	MedalType	Type;
		public	Sprite		Icon;
	}
	[Serializable] public class	MedalTypeIconCollectable
	{
		public	CollectableItem.CollectableType	Type;
		public	Sprite		Icon;
	}

    public RectTransform                    HorizontalGrid;
    public List<FightMedalsElement>         Medals;
    public MedalTypeIcon[]                  MedalIcons;
    public MedalTypeIconCollectable[]       MedalIconsCollectable;
    public static bool                      NeedUpdate = false;

    /// <summary>
    /// Set in Init and cleared in OnDestroy; every static method returns early while it is null.
    /// </summary>
    private static FightMedals                  _instance;
    private bool                                _initialized;
	private ListIteratorBehaivor<FightMedalsElement>				_medalsIterator;
    private Dictionary<MedalType, Sprite>       _medalIcons;
    private Dictionary<CollectableItem.CollectableType, Sprite> _medalIconsCollectable;
    /// <summary>
    /// Medals waiting for a free element, oldest first, each holding a sprite, a text and the
    /// experience-icon flag.
    /// </summary>
    private List<ValueTriple<Sprite, string, bool>>              _queue;       // exp - true  // collectable - false
    /// <summary>
    /// Per-type counts of medals requested, whether they were shown at once or queued.
    /// </summary>
    private Dictionary<MedalType, int> _medalCounter;
    private Dictionary<CollectableItem.CollectableType, int> _medalCounterCollectable;

    /// <summary>
    /// Guarded so that Awake and Clear can both call it and only the first call builds state. Every
    /// MedalType passed to Show must appear in MedalIcons, because Show and the analytics read
    /// these dictionaries through the indexer, which throws on a missing key.
    /// </summary>
    public void Init()
    {
        if (_initialized)
            return;

        _instance = this;
        // The queue must exist before the elements' Init, since each element hides itself there
        // and Hide calls MedalReady, which reads _queue.
        _queue = new List<ValueTriple<Sprite, string, bool>>();

        for (int i = 0; i < Medals.Count; i++)
            Medals[i].Init(this);

		_medalsIterator = new ListIteratorBehaivor<FightMedalsElement>(Medals);

        _medalIcons = new Dictionary<MedalType, Sprite>();
        _medalCounter = new Dictionary<MedalType, int>();
        for (int i = 0; i < MedalIcons.Length; i++)
        {
            // Add throws if a type appears twice in MedalIcons.
            _medalIcons.Add(MedalIcons[i].Type, MedalIcons[i].Icon);
            _medalCounter.Add(MedalIcons[i].Type, 0);
        }

        _medalIconsCollectable = new Dictionary<CollectableItem.CollectableType, Sprite>();
        _medalCounterCollectable = new Dictionary<CollectableItem.CollectableType, int>();
        for (int i = 0; i < MedalIconsCollectable.Length; i++)
        {
            _medalIconsCollectable.Add(MedalIconsCollectable[i].Type, MedalIconsCollectable[i].Icon);
            _medalCounterCollectable.Add(MedalIconsCollectable[i].Type, 0);
        }

	    _initialized = true;
    }
	
	void	Awake()
	{
        Init();
	}
	
	public static void Clear()
	{
	    if (_instance == null)
	        return;

        // On an uninitialised instance, Clear only initialises it, and that already leaves every
        // element hidden.
        if(!_instance._initialized)
            _instance.Init();
        else
        {
		    // The queue is emptied before hiding because each Hide calls MedalReady, which would
		    // otherwise reshow the element with a queued medal.
		    _instance._queue.Clear();

            for (int i = 0; i < _instance.Medals.Count; i++)
			    _instance.Medals[i].Hide();
        }
	}

	void Update()
	{
		// Elements set NeedUpdate on every scale step, and the grid is rebuilt at most once per
		// frame so its layout follows their changing widths.
		if(NeedUpdate)
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate(HorizontalGrid);
		    NeedUpdate = false;
		}
	}
	
	public static void Show(MedalType medalType, string text)
	{
	    if (_instance == null || !_instance._initialized)
	        return;

        // Collectable medals are shown only through the CollectableType overload.
        if (medalType == MedalType.CollectableItem)
            return;

		// If the next pooled element is still showing, the medal waits in the queue, and the first
		// element to hide pulls it out.
		FightMedalsElement element = _instance._medalsIterator.next;
        if (!element.gameObject.activeSelf)
        {
            // While the tutorial is active, both the score text and the experience icon are
            // hidden.
            element.Show(_instance._medalIcons[medalType], PolygonTutorial.isActive ? string.Empty : text, !PolygonTutorial.isActive);
        }
        else
            _instance._queue.Add(new ValueTriple<Sprite, string, bool>(_instance._medalIcons[medalType], text, true));

        _instance._medalCounter[medalType]++;
    }

    public static void Show(CollectableItem.CollectableType collectableType, string text)
    {
        if (_instance == null || !_instance._initialized)
            return;

		// Follows the same flow as the medal overload, but uses the collectable sprite and no
		// experience icon.
		FightMedalsElement element = _instance._medalsIterator.next;
        if (!element.gameObject.activeSelf)
        {
            element.Show(_instance._medalIconsCollectable[collectableType], text, false);
        }
        else
            _instance._queue.Add(new ValueTriple<Sprite, string, bool>(_instance._medalIconsCollectable[collectableType], text, false));

        _instance._medalCounterCollectable[collectableType]++;
    }

    /// <summary>
    /// Called by an element when it hides; it reuses that element for the oldest queued medal, so
    /// queued medals appear in the order they were requested.
    /// </summary>
    public void MedalReady(FightMedalsElement medalElement)
    {
        if (_queue.Count == 0)
            return;

        medalElement.Show(_queue[0].Key, _queue[0].Value, _queue[0].SecondValue);
        _queue.RemoveAt(0);
    }

    public static void WriteMedalsToStat()
    {
        if (_instance == null || _instance._medalCounter == null)
            return;

        // Iterates a snapshot of the keys and forwards the six kill-medal counts to
        // PlayerStatsCounter; Experience and CollectableItem have no case and are skipped.
        foreach (MedalType key in _instance._medalCounter.Keys.ToArray())
        {
            switch (key)
            {
                case MedalType.DoubleKill:  PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DoubleKill, 
                    _instance._medalCounter[MedalType.DoubleKill]);       break;
                case MedalType.TripleKill:  PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.TripleKill, 
                    _instance._medalCounter[MedalType.TripleKill]);       break;
                case MedalType.Rampage:     PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.Rampage,
                    _instance._medalCounter[MedalType.Rampage]);       break;
                case MedalType.Revenge:     PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.Revenge,
                    _instance._medalCounter[MedalType.Revenge]);       break;
                case MedalType.SniperKill:  PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.SniperKill,
                    _instance._medalCounter[MedalType.SniperKill]);       break;
                case MedalType.RamKill:     PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.RamKill,
                    _instance._medalCounter[MedalType.RamKill]);       break;
            }
        }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so callers see later updates and any writes they
    /// make change it.
    /// </summary>
    public static Dictionary<MedalType, int> GetMedalsCounter()
    {
        if (_instance == null)
            return null;

        return _instance._medalCounter;
    }

    public static Dictionary<MedalType, Sprite> GetMedalsSprite()
    {
        if (_instance == null)
            return null;

        return _instance._medalIcons;
    }

    /// <summary>
    /// Logs a battle-end event through Amplitude: a bare tutorial event at tutorial step 9, and
    /// otherwise a detailed event with state as the win status, the player's profile, kills, deaths
    /// and medal counts. The medal lookups throw unless all six kill-medal types are configured in
    /// MedalIcons.
    /// </summary>
    public static void SendBattleAnalitic(string state)
    {
        if (_instance == null || _instance._medalCounter == null)
            return;

        float maxValue = 0;
        for(int i = 0; i < WorldController.TankDuelistMapActiveList.Count; i++)
        {
            float result = DeathmatchStatistics.GetValue(WorldController.TankDuelistMapActiveList[i],
                DeathmatchStatistics.StatParamType.Score);
            if (result > maxValue)
                maxValue = result;
        }

        if (HungarTutorial.GetStep() == 9)
            Amplitude.Instance.logEvent("tutorial_battle_end");
        else
            Amplitude.Instance.logEvent("battle_end",
                new Dictionary<string, object>
                {
                        {"win_status", state},
                        {"count", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart)},
                        {"level", StaticData.PlayerParams.Level},
                        {"coins", PlayerInfo.Get(PlayerInfo.Param.Money)},
                        {"crystals", PlayerInfo.Get(PlayerInfo.Param.PremiumMoney)},
                        {"name", StaticData.PlayerParams.Name},
                        {"country", StaticData.PlayerParams.Region},
                        {"kills", DeathmatchStatistics.GetValue(WorldController.PlayerMachine, DeathmatchStatistics.StatParamType.Kill)},
                        {"deaths", DeathmatchStatistics.GetValue(WorldController.PlayerMachine, DeathmatchStatistics.StatParamType.Death)},
                        {"double_kills", _instance._medalCounter[MedalType.DoubleKill]},
                        {"triple_kills", _instance._medalCounter[MedalType.TripleKill]},
                        {"sniper_kills", _instance._medalCounter[MedalType.SniperKill]},
                        {"revenges", _instance._medalCounter[MedalType.Revenge]},
                        {"taran_kills", _instance._medalCounter[MedalType.RamKill]},
                        {"rampages", _instance._medalCounter[MedalType.Rampage]},
                        {"kd_Coef", BotDifficulty.GetKillToDeath()},
                        {"delta_from_second", DeathmatchStatistics.GetScoreToSecond()},
                        {"bot_diff", BotDifficulty.GetBaseDifficulty()},
                        {"bot_str", BotDifficulty.GetBaseStrenght()},
                        {"player_str", Utils.CalcTankStrenght(StaticData.PlayerParams.TankID,
                            StaticData.Technologies[StaticData.PlayerParams.TankID])}
                });
    }

    void OnDestroy()
    {
        // Once the instance is cleared, the static methods do nothing after this object is
        // destroyed.
        _instance = null;
    }
}
