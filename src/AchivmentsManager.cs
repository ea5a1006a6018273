/*
 * Tracks platform achievements in static state. Once the game center is authorized, Init builds
 * one Achivment per AchivmentsList entry and asks Social for the player's achievements.
 * AchivmentsLoaded then drops those the platform marks completed, re-checks the rest, and keeps,
 * for each type, the open achievement with the lowest target as the current one. Stat events and
 * UpgradesChanged refresh only that current entry. When it completes, it leaves both collections
 * and the next lowest open target of the same type replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class AchivmentsManager
{
	/// <summary>
	/// Serialized entry of the AchivmentsList asset; Value is the target that an incremental
	/// achievement's counter must reach.
	/// </summary>
	[Serializable]
	public class AchivmentCreateInfo
	{
		public string ID;
		public Achivment.AchivmentType Type;
		public float Value;
	}

	/// <summary>
	/// Runtime state of one achievement, built from its create info; Type decides whether it is
	/// incremental and which counter GetValue reads.
	/// </summary>
	public class Achivment
	{
		public enum AchivmentType
		{
			FirstBlood,
			Immortal,
			KillTanks,
			FightStart,
			FightWin,
			BuyTank,
			TankUpgrade,
			OneTopTankUpgrade,
			AllTopTankUpgrade,
			AllTankUpgrade
		}

		public delegate float GetFloat();

		public string ID;
		public AchivmentType Type;
		public bool Incremental;
		public float Value;
		public GetFloat GetValue;

		public bool Completed;

		public Achivment(AchivmentCreateInfo createInfo)
		{
			ID = createInfo.ID;
			Type = createInfo.Type;
			Value = createInfo.Value;
			// A saved PlayerPrefs key under this ID starts the achievement as completed.
			Completed = PlayerPrefs.HasKey("Achivment_" + ID);

			switch (createInfo.Type)
			{
				// FirstBlood and Immortal stay non-incremental with no GetValue, so TryComplete
				// reports them at 100 without reading any counter.
				case AchivmentType.FirstBlood:
					break;
				case AchivmentType.Immortal:
					break;
				case AchivmentType.KillTanks:
					Incremental = true;
					GetValue = () => { return PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill); };
					break;
				case AchivmentType.FightStart:
					Incremental = true;
					GetValue = () => { return PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart); };
					break;
				case AchivmentType.FightWin:

					Incremental = true;
					GetValue = () => { return PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchWon); };
					break;
				case AchivmentType.BuyTank:
					Incremental = true;
					// One less than the bought-tank count, so with a single bought tank the
					// counter is 0.
					GetValue = () => { return StaticData.BoughtTanks.Count - 1; };
					break;
				// Counts every technology entry above zero across all rows, e.g. rows {1,0,3} and
				// {0,0,2} give 3.
				case AchivmentType.TankUpgrade:
					Incremental = true;
					GetValue = () =>
					{
						int value = 0;
						for (int i = 0; i < StaticData.Technologies.Count; i++)
						{
							for (int j = 0; j < StaticData.Technologies[i].Length; j++)
							{
								if (StaticData.Technologies[i][j] > 0)
									value++;
							}
						}
						return value;
					};
					break;
				// Counts entries equal to 5 across all rows; rows {5,2} and {5,5} give 3.
				case AchivmentType.OneTopTankUpgrade:
					Incremental = true;
					GetValue = () =>
					{
						int value = 0;
						for (int i = 0; i < StaticData.Technologies.Count; i++)
						{
							for (int j = 0; j < StaticData.Technologies[i].Length; j++)
							{
								if (StaticData.Technologies[i][j] == 5)
									value++;
							}
						}
						return value;
					};
					break;
				// Counts rows whose every entry equals 5; rows {5,5} and {5,2} give 1, and an
				// empty row also counts because its 0 matches its length.
				case AchivmentType.AllTopTankUpgrade:
					Incremental = true;
					GetValue = () =>
					{
						int value = 0;
						for (int i = 0; i < StaticData.Technologies.Count; i++)
						{
							int maxCount = 0;
							for (int j = 0; j < StaticData.Technologies[i].Length; j++)
							{
								if (StaticData.Technologies[i][j] == 5)
									maxCount++;
							}

							if (maxCount == StaticData.Technologies[i].Length)
								value++;
						}
						return value;
					};
					break;
				case AchivmentType.AllTankUpgrade:
					Incremental = true;
					GetValue = () =>
					{
						int value = 0;
						for (int i = 0; i < StaticData.Technologies.Count; i++)
						{
							int upgradedCount = 0;
							for (int j = 0; j < StaticData.Technologies[i].Length; j++)
							{
								if (StaticData.Technologies[i][j] > 0)
									upgradedCount++;
							}

							if (upgradedCount == StaticData.Technologies[i].Length)
								value++;
						}
						return value;
					};
					break;
				default:
					break;
			}
		}

		public void Check()
		{
			// Non-incremental achievements are reported again only when already completed, such as
			// from a saved key; incremental ones always report their current progress.
			if (!Incremental && !Completed)
				return;
			TryComplete();
		}

		public void TryComplete()
		{
			if (!Incremental)
			{
				Completed = true;
				Social.ReportProgress(ID, 100.0f, Complete);
			}
			else
			{
				// Progress is a percentage of Value and is not clamped: a counter of 4 against a
				// Value of 10 reports 40, while 12 reports 120 and sets Completed.
				float progress = GetValue() / Value * 100.0f;
				Completed = progress >= 100.0f;
				Social.ReportProgress(ID, progress, Complete);
			}
		}

		void Complete(bool success)
		{
			if (success)
				AchivmentCompleted(this);
			else
				PlayerPrefs.SetInt("Achivment_" + ID, 1);
		}
	}

	/// <summary>
	/// initialized keeps the list from being built twice; loaded stays false until the platform
	/// callback has filled currentAchivments.
	/// </summary>
	static bool initialized = false;
	static bool loaded = false;

	static List<Achivment> allAchivments;
	static Dictionary<Achivment.AchivmentType, Achivment> currentAchivments;

	public static void Init()
	{
		// Returning before initialized is set lets a later call retry once the player is
		// authorized.
		if (initialized || !GameCenterManager.Autorized)
			return;
		allAchivments = new List<Achivment>();
		AchivmentsList list = Resources.Load<AchivmentsList>("AchivmentsList");
		for (int i = 0; i < list.AchivmentsInfo.Length; i++)
			allAchivments.Add(new Achivment(list.AchivmentsInfo[i]));
		Social.LoadAchievements(AchivmentsLoaded);
		initialized = true;
	}

	static void AchivmentsLoaded(IAchievement[] loadedAchivments)
	{
		for (int i = 0; i < loadedAchivments.Length; i++)
		{
			if (loadedAchivments[i].completed)
			{
				for (int j = 0; j < allAchivments.Count; j++)
				{
					if (allAchivments[j].ID == loadedAchivments[i].id)
					{
						allAchivments.RemoveAt(j);
						break;
					}
				}
			}
		}

		// Backwards, because a completed one leaves the list from its report's callback.
		for (int i = allAchivments.Count - 1; i >= 0; i--)
			allAchivments[i].Check();

		currentAchivments = new Dictionary<Achivment.AchivmentType, Achivment>();
		// Casting the index to the enum works because AchivmentType uses the default values 0
		// through 9 with no gaps.
		for (int i = 0; i < Enum.GetValues(typeof(Achivment.AchivmentType)).Length; i++)
		{
			Achivment.AchivmentType type = (Achivment.AchivmentType)i;
			// Taking the lowest Value makes achievements of one type advance from the smallest
			// target upward.
			Achivment[] sorted = allAchivments.Where(x => x.Type == type && !x.Completed).OrderBy(x => x.Value).ToArray();
			if (sorted.Length > 0)
				currentAchivments.Add(type, sorted[0]);
		}

		PlayerStatsCounter.OnStatChange.AddListener(StatsChanged);

		loaded = true;
	}

	static void StatsChanged(PlayerStatsCounter.StatType type, float value)
	{
		switch (type)
		{
			case PlayerStatsCounter.StatType.DeathMatchStart:
				RefreshAchivment(Achivment.AchivmentType.FightStart);
				break;
			case PlayerStatsCounter.StatType.DeathMatchWon:
				RefreshAchivment(Achivment.AchivmentType.FightWin);
				break;
			case PlayerStatsCounter.StatType.DeathMatchKill:
				RefreshAchivment(Achivment.AchivmentType.KillTanks);
				break;
		}
	}

	public static void UpgradesChanged()
	{
		RefreshAchivment(Achivment.AchivmentType.TankUpgrade);
		RefreshAchivment(Achivment.AchivmentType.AllTopTankUpgrade);
		RefreshAchivment(Achivment.AchivmentType.AllTankUpgrade);
		RefreshAchivment(Achivment.AchivmentType.OneTopTankUpgrade);
	}

	public static void RefreshAchivment(Achivment.AchivmentType type)
	{
		// Before AchivmentsLoaded sets loaded, currentAchivments can still be null, and a type
		// with no open achievement has no key.
		if (!loaded || !currentAchivments.ContainsKey(type))
			return;
		Achivment currentAchivment = currentAchivments[type];
		currentAchivment.TryComplete();

		if (currentAchivment.Completed)
		{
			currentAchivments.Remove(type);
			// The success callback may already have removed it during TryComplete, so membership
			// is checked first.
			if (allAchivments.Contains(currentAchivment))
				allAchivments.Remove(currentAchivment);

			Achivment[] sorted = allAchivments.Where(x => x.Type == type && !x.Completed).OrderBy(x => x.Value).ToArray();
			if (sorted.Length > 0)
				currentAchivments.Add(type, sorted[0]);
		}
	}

	/// <summary>
	/// Runs from the platform's report callback on success; only a completed achievement leaves the list.
	/// </summary>
	static void AchivmentCompleted(Achivment achivment)
	{
		if (achivment.Completed && allAchivments.Contains(achivment))
			allAchivments.Remove(achivment);
	}
}
