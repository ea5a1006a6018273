/*
 * Popup that shows another player's profile from a database snapshot: flag, name, rank, level
 * progress, battle stats and tank. ShowStatic finds a scene instance or loads the prefab, picks up
 * an optional IElementAnimator on the same object, and then fills and opens the popup. Show and
 * Hide use the animator when one is present and plain activation otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoPopup : MonoBehaviour
{
	[SerializeField]
	private Image playerFlag;
	[SerializeField]
	private NameTextField playerName;
	[SerializeField]
	private Image rankIcon;
	[SerializeField]
	private Text rankName;
	[SerializeField]
	private Image tankIcon;
	[SerializeField]
	private Text tankName;

	[SerializeField]
	private Text levelText;
	[SerializeField]
	private Text expText;
	[SerializeField]
	private Text expLeft;
	[SerializeField]
	private Image expFill;

	[SerializeField]
	private Text fights;
	[SerializeField]
	private Text deaths;
	[SerializeField]
	private Text kills;
	[SerializeField]
	private Text wins;
	[SerializeField]
	private Text accus;
	[SerializeField]
	private Text effecs;

	private IElementAnimator animator = null;
	
	private static PlayerInfoPopup instance;

	private static void GenerateWindow()
	{
		if (instance != null)
			return;

		instance = FindObjectOfType<PlayerInfoPopup>();
		if (instance == null)
		{
			GameObject ob = Instantiate(Resources.Load("Prefab/PlayerInfoPopup") as GameObject);
			instance = ob.GetComponentInChildren<PlayerInfoPopup>(true);
		}

		if (instance.animator == null)
		{
			instance.animator = instance.GetComponent<IElementAnimator>();

			// The animator is initialised with Init(false) only when it is first found.
			if (instance.animator != null)
				instance.animator.Init(false);
		}
	}

	public static void ShowStatic(DataBaseManager.PlayerSnapshot playerSnapshot)
	{
		GenerateWindow();
		instance.Show(playerSnapshot);
	}

	public void Show(DataBaseManager.PlayerSnapshot playerSnapshot)
	{
		playerFlag.sprite = CountryFlagsList.GetFlag(playerSnapshot.PlayerParams.Region);
		playerName.text = playerSnapshot.PlayerParams.Name;

		RankInfo info = RankList.GetRankInfo(playerSnapshot.PlayerParams.Level);
		rankIcon.sprite = info.Icon;
		rankName.text = Localizator.s(info.Name);

		// The snapshot holds total experience, so the experience needed to reach the current level
		// is subtracted to get progress within that level; for example, 1500 total with 1200
		// needed to reach the level gives 300.
		int exp2CurrentLevel = playerSnapshot.Experience - (int)Constants.AllExpToLevel(playerSnapshot.PlayerParams.Level);
		int exp2NextLevel = (int)Constants.ExpToLevel(playerSnapshot.PlayerParams.Level + 1);
		expText.text = exp2CurrentLevel + "/" + exp2NextLevel;
		expLeft.text = (exp2NextLevel - exp2CurrentLevel).ToString();
		levelText.text = Localizator.s("Lv") + ". " + playerSnapshot.PlayerParams.Level;
		// The fill is the fraction of the next level reached, so 300 of 1000 gives 0.3.
		expFill.fillAmount = exp2CurrentLevel / (float)exp2NextLevel;

		kills.text = playerSnapshot.Kills.ToString("F0");
		deaths.text = playerSnapshot.Deaths.ToString("F0");
		fights.text = playerSnapshot.GameStart.ToString("F0");
		wins.text = playerSnapshot.GameWon.ToString("F0");
		// P0 formats Accuracy as a whole percentage, so 0.456 shows 46%.
		accus.text = playerSnapshot.Accuracy.ToString("P0");
		// Zero deaths shows "0.0", as in PlayerInfoWindow.
		effecs.text = playerSnapshot.Deaths > 0 ? ((float)playerSnapshot.Kills / playerSnapshot.Deaths).ToString("F1") : "0.0";

		TankParams tank = TankParamsList.GetTank(playerSnapshot.PlayerParams.TankID);
		tankIcon.sprite = tank.Icon;
		tankName.text = Localizator.s(tank.Name);

		if (animator != null)
			animator.Show();
		else
			gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (animator != null)
			animator.Hide(null);
		else
			gameObject.SetActive(false);
	}
}
