/*
 * Runs a single, lazily created pause window that freezes gameplay by setting Time.timeScale to 0
 * while open and back to 1 when hidden. Show finds a window in the scene or instantiates the
 * prefab from Resources, stores the GameController used by Retry and Home, and logs an analytics
 * event.
 */
using System;
using Google.Play.Review;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseWindow : ElementAnimator
{
	private static PauseWindow instance;

	private static GameController _gameController;

	public Text HeadTextl;

	public GameObject TestObject;

	[SerializeField]
	private Text testBotParams;

	/// <summary>
	/// False when no window exists, so it can be queried before the first Show.
	/// </summary>
	public static bool IsActive => (instance == null)? false : instance._active;

	private void Awake()
	{
		instance = this;
		base.Init(false);
		TestObject.SetActive(false);
		testBotParams.transform.parent.gameObject.SetActive(false);
	}

	private static void CheckInstance()
	{
		if (instance == null)
		{
			GenerateWindow();
		}
	}

	private static void GenerateWindow()
	{
		instance = FindObjectOfType<PauseWindow>();
		if (instance == null)
		{
			instance = Instantiate(Resources.Load("Prefab/Game/Windows/PauseWindow") as GameObject).GetComponent<PauseWindow>();
		}
	}

	private void OnDestroy()
	{
		// Clearing the reference lets the next Show find or create a fresh window.
		instance = null;
	}

	public static void Hide()
	{
		// Does not create a window, so it works only once one exists.
		instance.Hide(null);
	}

	public override void Hide(Action onHideCallback)
	{
		Time.timeScale = 1;
		base.Hide(onHideCallback);
	}

	public static void Show(GameController gameController)
	{
		CheckInstance();
		_gameController = gameController;
		instance.ShowWindow();
	}

	private void ShowWindow()
	{
		Time.timeScale = 0;
		base.Show();
		Amplitude.Instance.logEvent("open_pause");
	}

	public void Retry()
	{
		// Hide runs first so the time scale is back to 1 before the level restarts.
		Hide();
		_gameController.StartLevel();
	}

	public void Play()
	{
		Hide();
	}

	public void Home()
	{
		FightMedals.SendBattleAnalitic("quit");
		_gameController.Hungar();
	}

	public void ShowQuality()
	{
		QualityWindow.Show(ShowWindow);
		// Deactivating directly instead of through Hide leaves Time.timeScale at 0 while the
		// quality window is open.
		gameObject.SetActive(false);
	}

	public void TestLose()
	{
	}

	public void TestWon()
	{
	}

	
}
