/*
 * Prepares the level-up panel that shows tanks unlocked at the player's current level. Init
 * collects the IDs of tanks whose level requirement equals the player's level, then shows the
 * first tank's class icon and one icon per tank. It sets Active only when at least one tank was
 * found, and Showed clears it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class LevelUpWindowTanks : MonoBehaviour
{
	[SerializeField]
	private Text headText;
	[SerializeField]
	private Image classIcon;
	[SerializeField]
	private Transform tanksParent;

	private bool active;

	public bool Active { get { return active; } }

	public void Init()
	{
		active = false;

		List<int> tanks = new List<int>();
		for(int i = 0; i < TankParamsList.Instant.TankParams.Length; i++)
		{
			if (TankParamsList.Instant.TankParams[i].Requirements.Type == Requirement.Conditions.LEVEL && TankParamsList.Instant.TankParams[i].Requirements.Value == StaticData.PlayerParams.Level)
				tanks.Add(TankParamsList.Instant.TankParams[i].ID);
		}

		if (tanks.Count == 0)
			return;

		classIcon.sprite = TankParamsList.Instant.TankClasses[TankParamsList.GetTank(tanks[0]).Class].Icon;

		// Icons are the Image children, inactive ones included; extra icons are hidden, and tanks
		// beyond the icon count are not shown.
		Image[] unlockedIcons = tanksParent.GetComponentsInChildren<Image>(true);
		int iconIndex = 0;
		for (iconIndex = 0; iconIndex < tanks.Count && iconIndex < unlockedIcons.Length; iconIndex++)
		{
			unlockedIcons[iconIndex].sprite = TankParamsList.GetTank(tanks[iconIndex]).Icon;
			unlockedIcons[iconIndex].gameObject.SetActive(true);
		}
		while (iconIndex < unlockedIcons.Length)
			unlockedIcons[iconIndex++].gameObject.SetActive(false);

		active = true;
	}

	public void Showed()
	{
		active = false;
	}
}
