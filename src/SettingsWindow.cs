/*
 * Runs a single, lazily created settings window that toggles sound, music and the interface
 * language and shows the app version. The window is found in the scene or instantiated from
 * Resources. It is shown and hidden through an IElementAnimator on the same object when one
 * exists, otherwise by plain activation. Show refreshes icons and labels from the sound manager
 * and Localizator each time it is called, and each toggle updates its own icon right after
 * changing the setting.
 */
using Google.Play.Review;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class SettingsWindow : MonoBehaviour
{
	private static SettingsWindow instance;

	public Sprite SoundOn;

	public Sprite SoundOff;

	public Color ColorOn;
	public Color ColorOff;
	public Image SoundIcon;
	public Image MusicIcon;
	public Text LangText;
	public Text VersionText;
	public GameObject TestObject;
	public Texture2D NotyficationIcon;
	/// <summary>
	/// Optional; when null, Show and Hide fall back to SetActive.
	/// </summary>
	private IElementAnimator animator;

	private void Awake()
	{
		instance = this;
		TestObject.SetActive(false);
		animator = GetComponent<IElementAnimator>();
		if (animator!=null)
			animator.Init(false);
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
		instance = FindObjectOfType<SettingsWindow>();
		if (instance == null)
		{
			instance = Instantiate(Resources.Load("Prefab/Hungar/SettingsWindow") as GameObject).GetComponent<SettingsWindow>();
		}
	}

	private void OnDestroy()
	{
		instance = null;
	}

	public static void Hide()
	{
		// Unlike Show, Hide does not create a window, so one must already exist.
		if (instance.animator != null)
			instance.animator.Hide(null);
		else
			instance.gameObject.SetActive(false);
	}

	public static void Show()
	{
		CheckInstance();
		// Any level above zero counts as on, so a level of 0.5 shows the on sprite and color.
		instance.SoundIcon.sprite = Dordevel.SoundManager.GetSoundLevel() > 0f ? instance.SoundOn : instance.SoundOff;
		instance.SoundIcon.color = Dordevel.SoundManager.GetSoundLevel() > 0f ? instance.ColorOn : instance.ColorOff;
		instance.MusicIcon.sprite = Dordevel.SoundManager.GetMusicLevel() > 0f ? instance.SoundOn : instance.SoundOff;
		instance.MusicIcon.color = Dordevel.SoundManager.GetMusicLevel() > 0f ? instance.ColorOn : instance.ColorOff;
		// Any language other than Russian is labeled EN.
		instance.LangText.text = (Localizator.GetLanguage() != SystemLanguage.Russian) ? "EN" : "RU";
		instance.VersionText.text = "Version " + Application.version;
		if (instance.animator != null)
			instance.animator.Show();
		else
			instance.gameObject.SetActive(true);
		Amplitude.Instance.logEvent("open_setings");
	}

	public void Back()
	{
		Hide();
	}

	public void Sound()
	{
		// Toggles between 0 and 1 only, so a level of 0.5 becomes 0 and 0 becomes 1; the icon is
		// then read back from the new level.
		Dordevel.SoundManager.SetSoundLevel((Dordevel.SoundManager.GetSoundLevel() > 0f) ? 0 : 1);
		SoundIcon.sprite = ((Dordevel.SoundManager.GetSoundLevel() > 0f) ? SoundOn : SoundOff);
		SoundIcon.color = (Dordevel.SoundManager.GetSoundLevel() > 0f ? ColorOn : ColorOff);
	}

	public void Music()
	{
		Dordevel.SoundManager.SetMusicLevel((Dordevel.SoundManager.GetMusicLevel() > 0f) ? 0 : 1);
		MusicIcon.sprite = ((Dordevel.SoundManager.GetMusicLevel() > 0f) ? SoundOn : SoundOff);
		MusicIcon.color = (Dordevel.SoundManager.GetMusicLevel() > 0f ? ColorOn : ColorOff);
	}

	public void Lang()
	{
		// Only English switches to Russian; Russian or any other language switches to English.
		Localizator.SwitchLanguage((Localizator.GetLanguage() == SystemLanguage.English) ? SystemLanguage.Russian : SystemLanguage.English);
		LangText.text = ((Localizator.GetLanguage() != SystemLanguage.Russian) ? "EN" : "RU");
		// The choice is saved before LoadScene runs.
		StaticData.Save();
		StaticData.CurrentScene = "Hungar";
		StaticController.LoadLevel.LoadScene();
	}

	private void CheckLoaded(long oldVersion)
	{
		if (oldVersion != Dordevel.SavePrefs.Version)
		{
			StaticData.CurrentScene = "Hungar";
			ConnectingWindow.Hide();
			StaticController.LoadLevel.LoadScene();
		}
		else
		{
			ConnectingWindow.Show((!GameCenterManager.Autorized) ? "FAILURE" : "DONE");
			Timer.StartTimer(1f, ConnectingWindow.Hide, true);
		}
	}

	public void MoreGames()
	{
		Application.OpenURL("market://search?q=pub:CyteTix");
	}

	public void ShowQuality()
	{
		// Show is passed to QualityWindow.Show, and each call to it refills the icons and labels
		// from current settings.
		QualityWindow.Show(SettingsWindow.Show);
		Hide();
	}

	public void ActiveteCheat()
	{
	}

	public void AddMoney()
	{
	}

	public void AddPremium()
	{
	}

	public void TimeForward()
	{
	}

	public void TimeForwardMin()
	{
	}

	public void AddMedals()
	{
	}

	public void ResetAndQuit()
	{
	}

	public void AddLevel()
	{
	}

	public void Notification20sec()
	{
	}

	public void PremFor10min()
	{
	}

	public void PremFor20sec()
	{
	}

	public void ResetPremTutor()
	{
	}
}
