/*
 * Records how the player's first battle goes and sends the change in its stats to Amplitude at set
 * intervals. StartTracker creates a standalone object carrying the tracker, and its Start
 * snapshots the stats. Each frame, Update samples the frame rate and adds up vehicle and joystick
 * travel; when the current interval has passed it logs the difference between the current stats
 * and the snapshot. StopTracker destroys the object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class FirstBattleTracker : MonoBehaviour {
	private static FirstBattleTracker currentTracker;
	private Dictionary<string, float> statsOnStart;

	public static void StartTracker() {
		GameObject trackerObject = new GameObject("FirstBattleTracker");
		currentTracker = trackerObject.AddComponent<FirstBattleTracker>();
	}

	/// <summary>
	/// Seconds between reports: the first after 10, the next 20 later, then every 30, so reports
	/// land at 10, 30, 60, 90 seconds and so on.
	/// </summary>
	float[] timers = new[] {10f, 20f, 30f};
	private float distance;
	private float joyDistance;
	private Vector3 lastPlayerPosition;
	private Vector2 lastJoystickPostion;
	private float timer;
	private int timerCounter;
	private float currentTimerTarget;
	private int fpsCounter;
	/// <summary>
	/// Ring buffer of the last ten per-frame rates, averaged when a report is sent.
	/// </summary>
	private float[] fpsValues = new float[10];
	/// <summary>
	/// Every key here needs a case in GetCurrentStats, or SendAnalitics fails when it looks the key
	/// up.
	/// </summary>
	private string[] keys = new[] {"distance", "joyDistance", "kill", "death", "shot", "hit", "exp"};

	// Use this for initialization
	void Start () {
		distance = 0;
		joyDistance = 0;
		timer = 0;
		timerCounter = 0;
		lastPlayerPosition = WorldController.PlayerMachine.position;
		lastJoystickPostion = WorldController.FightUi.MoveControl.Direction;
		currentTimerTarget = timers[timerCounter];
		statsOnStart = GetCurrentStats();
	}

	Dictionary<string, float> GetCurrentStats() {
		Dictionary<string, float> stats = new Dictionary<string, float>();
		
		for (int i = 0; i < keys.Length; i++) {
			switch (keys[i]) {
					case "distance":
						stats.Add(keys[i], distance);
						break;
					case "joyDistance":
						stats.Add(keys[i], joyDistance);
						break;
					case "kill":
						stats.Add(keys[i], GameController.GameStatsCounter.GetStats(GameStatsCounter.StatType.DuelTanksDestroyed));
						break;
					case "death":
						stats.Add(keys[i], GameController.GameStatsCounter.GetStats(GameStatsCounter.StatType.Deaths));
						break;
					case "shot":
						stats.Add(keys[i], GameController.GameStatsCounter.GetStats(GameStatsCounter.StatType.ShootCount));
						break;
					case "hit":
						stats.Add(keys[i], GameController.GameStatsCounter.GetStats(GameStatsCounter.StatType.HitCount));
						break;
					case "exp":
						stats.Add(keys[i], PlayerInfo.Get(PlayerInfo.Param.Experience));
						break;
			}
		}


		return stats;
	}

	void SendAnalitics() {
		Dictionary<string, float> stats = GetCurrentStats();
		Dictionary<string, object> resultStats = new Dictionary<string, object>();
		resultStats.Add("timeLeft", WorldController.FightUi.TopPanel.TimeLeft);
		resultStats.Add("fps", fpsValues.Average());
		resultStats.Add("delta_from_second", DeathmatchStatistics.GetScoreToSecond());
		resultStats.Add("bot_diff", BotDifficulty.GetBaseDifficulty());
		for (int i = 0; i < keys.Length; i++) {
			// Each reported stat is the growth since Start, so it covers the whole battle so far
			// rather than just the last interval.
			resultStats.Add(keys[i], stats[keys[i]] - statsOnStart[keys[i]]);
		}
		Amplitude.Instance.logEvent("tutorial_battle_stats", resultStats);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Unscaled time keeps the measure independent of Time.timeScale.
		fpsValues[fpsCounter] = 1f / Time.unscaledDeltaTime;
		fpsCounter = (fpsCounter + 1) % fpsValues.Length;
		
		CheckDistance();
		timer += Time.unscaledDeltaTime;
		if (timer > currentTimerTarget) {
			SendAnalitics();
			timer = 0;
			timerCounter++;
			if (timerCounter >= timers.Length) {
				// Clamps to the last entry so the 30-second interval repeats.
				timerCounter = timers.Length - 1;
			}
			currentTimerTarget = timers[timerCounter];
		}
	}

	void CheckDistance() {
		var playerPosition = WorldController.PlayerMachine.position;
		var analogState = WorldController.FightUi.MoveControl.Direction;
		// Adds straight-line movement since the previous frame; the joystick total below does the
		// same in input space.
		distance += (playerPosition - lastPlayerPosition).magnitude;
		joyDistance += (analogState - lastJoystickPostion).magnitude;
		lastPlayerPosition = playerPosition;
		lastJoystickPostion = analogState;
	}

	public static void StopTracker() {
		if (currentTracker != null) {
			Object.Destroy(currentTracker.gameObject);
			currentTracker = null;
		}
	}
}
