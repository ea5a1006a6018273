/*
 * Prepares the level-up panel for technologies unlocked at the player's current level. Init walks
 * the tank classes of the first technology entry in order and stops at the first class that has
 * any level requirement equal to the player's level. It then titles the panel with that class's
 * roman numeral and shows one icon per unlocked level. Active is true only after a match and is
 * cleared by Showed.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class LevelUpWindowTechnologies : MonoBehaviour
{
	[SerializeField]
	private Text headText;
	[SerializeField]
	private Transform iconsParent;
	private bool active;

	public bool Active { get { return active; } }

	public void Init()
	{
		active = false;

		var unlockedTechs = new List<int>();
		int techClass = 0;
		// techClass is declared outside the loop so that its value after the break names the
		// matching class.
		for (; techClass < TechnologiesList.Instance.Technologies[0].TankClass.Length; techClass++)
		{
			for (int i = 0; i < TechnologiesList.Instance.Technologies[0].TankClass[techClass].Levels.Length; i++)
				if (TechnologiesList.Instance.Technologies[0].TankClass[techClass].Levels[i].Requirement.Type == Requirement.Conditions.LEVEL && TechnologiesList.Instance.Technologies[0].TankClass[techClass].Levels[i].Requirement.Value == StaticData.PlayerParams.Level)
					unlockedTechs.Add(i);

			if (unlockedTechs.Count > 0)
				break;
		}

		if (unlockedTechs.Count == 0)
			return;

		string techClassName = string.Empty;
		// Class index 0 maps to III and 2 maps to I; any other index leaves the name empty.
		switch (techClass)
		{
			case 0:
				techClassName = "III";
				break;
			case 1:
				techClassName = "II";
				break;
			case 2:
				techClassName = "I";
				break;
		}

		headText.text = string.Format(Localizator.s("unlock_technology"), techClassName);

		Image[] unlockedIcons = iconsParent.GetComponentsInChildren<Image>(true);
		int iconIndex = 0;
		for (iconIndex = 0; iconIndex < unlockedTechs.Count && iconIndex < unlockedIcons.Length; iconIndex++)
		{
			unlockedIcons[iconIndex].sprite = TechnologiesList.Instance.LevelIcons[unlockedTechs[iconIndex]];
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
