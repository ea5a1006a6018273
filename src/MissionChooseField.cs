/*
 * Card for one mission in the mission picker. For an available mission, Show fills in the name,
 * fuel cost and optional bonus; for a locked one it swaps those for a lock text. Click forwards
 * the mission to the window held in the shared static MissionWindow, which must be set before any
 * click, and ignores clicks on locked cards.
 */
using UnityEngine.UI;

using UnityEngine;

public class MissionChooseField : MonoBehaviour
{
	public static MissionChooseWindow MissionWindow;

	public Mission Mission { get; private set; }

	public Image Icon;
	public Text Name;
	public Text PriceText;
	public Image PriceImage;
	public Image BlockImage;
	public Text BlockText;
	public GameObject BonusField;
	public Text BonusText;

	private bool _interactable = false;

	public void Show(Mission mission)
	{
		Mission = mission;

		if (Mission.Icon != null)
		{
			Icon.sprite = Mission.Icon;
			Icon.gameObject.SetActive(true);
		}
		else
			Icon.gameObject.SetActive(false);

		Name.text = Localizator.s(Mission.Name);

		_interactable = mission.Requirements.Avaible;
		if (!_interactable)
		{
			// A level requirement above 1000 shows the coming-soon text instead of the
			// requirement.
			if (mission.Requirements.Type == Requirement.Conditions.LEVEL && mission.Requirements.Value > 1000f)
				BlockText.text = Localizator.s("comming_soon").ToUpper();
			else
				BlockText.text = Localizator.s("Request") + ": " + mission.Requirements.ToString();

			BlockImage.gameObject.SetActive(true);
			BlockText.gameObject.SetActive(true);
			Name.gameObject.SetActive(false);
			PriceImage.gameObject.SetActive(false);
			BonusField.SetActive(false);
		}
		else
		{
			BlockImage.gameObject.SetActive(false);
			BlockText.gameObject.SetActive(false);
			Name.gameObject.SetActive(true);
			PriceImage.gameObject.SetActive(true);
			PriceText.text = mission.FuelCost.ToString("F0");

			if (mission.BonusRewardCoef != 0)
			{
				BonusField.SetActive(true);
				// The bonus coefficient is shown as a total multiplier, so a coefficient of 0.5
				// shows "X 1.5".
				float coef = 1f + mission.BonusRewardCoef;
				BonusText.text = "X " + coef.ToString("##.##");
			}
			else
				BonusField.SetActive(false);
		}
	}

	public void Click()
	{
		if (!_interactable)
			return;

		Dordevel.SoundManager.PlayClick();
		MissionWindow.SelectMission(Mission);
	}
}
