/*
 * Screen for choosing a mission of the current type. Show first sends the player to the tutorial
 * scene while the tutorial is in its early steps, then collects the missions of the current type.
 * When exactly one of them is available, it starts that mission at once and shows the bottom bar
 * instead of the list. Otherwise it fills the mission cards, registers itself as the cards' shared
 * MissionWindow, sets the current mission from the saved last mission, and may place a highlight
 * on a card for low-level players. Init does its setup only on the first call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MissionChooseWindow : Dordevel.UI.AbstractScreen
{
	public Transform MissionCards;
	public MissionChooseField[] ScrollElements;
	public AnimatedButton[] Tabs;
	public GameObject QuadWaveSelect;

	public HungarController HungarController;

	[SerializeField]
	private GameObject offlineWarning;

	private List<MissionChooseField> _missionFields;

	private List<Mission> _missions;

	private int _lastMission;
	private bool _initialized;

	private Mission.MissionType _currentType;
	private bool _showedOneTime;

	public override void Init()
	{
		if (_initialized)
			return;

		_currentType = Mission.MissionType.Deathmatch;
		_missionFields = Utils.GetListOf<MissionChooseField>(MissionCards, true);
		// The last mission index is read from saved prefs with a default of 1, and Show clamps it
		// to the list.
		_lastMission = Dordevel.SavePrefs.GetInt("LastMission", 1, false);

		_showedOneTime = false;

		_initialized = true;
		base.Init();
	}

	public void ShowDM()
	{
		_currentType = Mission.MissionType.Deathmatch;
		Show();
	}

	public void ShowTeamDM()
	{
		NotAwaibleWindow.Show();
		_currentType = Mission.MissionType.Deathmatch;

		if (!isActiveAndEnabled)
			Show();
	}

	private void RefreshTabs()
	{
		int sel = 0;

		for (int i = 0; i < Tabs.Length; i++)
		{
			if (i != sel)
				Tabs[i].SetRelease();
			else
				Tabs[i].SetPress();
		}
	}

	public override void Return ()
	{
		// Before the list has been shown once, returning goes to the bottom bar instead of the
		// previous screen.
		if(!_showedOneTime)
            Dordevel.UI.ScreenController.Show<HungarBottomBar>();
        else
            base.Return();
    }
 
	public override void Show(object[] args = null)
	{
		if (HungarTutorial.isActive && HungarTutorial.instantiate.Step < 3)
		{
			StaticData.CurrentScene = "Tutorial";
			StaticController.LoadLevel.LoadScene();
			return;
		}

		int avaible = 0;
		Mission active = null;
		_missions = new List<Mission>();
		for (int i = 0; i < MissionData.Missions.Count; i++)
			if (MissionData.Missions[i].Type == _currentType)
			{
				_missions.Add(MissionData.Missions[i]);

				if (MissionData.Missions[i].Requirements.Avaible)
				{
					++avaible;
					active = MissionData.Missions[i];
				}
			}

		// With exactly one available mission there is nothing to choose, so it starts straight
		// away; active holds the last available mission seen.
		if (avaible == 1)
		{
			SelectMission(active);
            Dordevel.UI.ScreenController.Show<HungarBottomBar>();
            return;
		}

		offlineWarning.SetActive(!DataBasePing.IsOnline);
		// Init must run before the card loop, because it fills _missionFields.
		Init();
		MissionChooseField.MissionWindow = this;

		for (int i = 0; i < _missionFields.Count; i++)
		{
			if (i < _missions.Count)
			{
				_missionFields[i].Show(_missions[i]);
				_missionFields[i].gameObject.SetActive(true);
			}
			else
				_missionFields[i].gameObject.SetActive(false);
		}

		base.Show(null);

		_showedOneTime = true;

		// Clamps the saved index to the list: with 3 missions, a saved 5 becomes 2 and a negative
		// value becomes 0.
		int activeIndex = _lastMission;
		if (activeIndex >= _missions.Count)
			activeIndex = _missions.Count - 1;
		else if (activeIndex < 0)
			activeIndex = 0;
		StaticData.CurrentMission = _missions[activeIndex].ID;

		// Below level 3 the highlight is reparented onto the first card; at level 5 it goes on the
		// second card until the WinterLevelDone key exists.
		if (StaticData.PlayerParams.Level < 3)
		{
			QuadWaveSelect.transform.parent = _missionFields[0].transform;
			QuadWaveSelect.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			QuadWaveSelect.SetActive(true);
		}
		else if (StaticData.PlayerParams.Level == 5 && !PlayerPrefs.HasKey("WinterLevelDone"))
		{
			QuadWaveSelect.transform.parent = _missionFields[1].transform;
			QuadWaveSelect.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			QuadWaveSelect.SetActive(true);
		}
		else
			QuadWaveSelect.SetActive(false);
	}

	public void Next()
	{
		Hide();
	}

	public void SelectMission(Mission mission)
	{
		StaticData.CurrentMission = mission.ID;
		HungarController.StartMission();
	}

	public void ShowQuadWaveSelect()
	{
		QuadWaveSelect.SetActive(true);
	}

	public void HideQuadWaveSelect()
	{
		QuadWaveSelect.SetActive(false);
	}
}
