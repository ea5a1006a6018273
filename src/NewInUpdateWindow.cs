/*
 * Shows a what's-new popup at most once per Constants.LAST_VERSION. Show skips players before
 * HungarTutorial step 13 and players who have already seen this version, both tracked by the
 * NewInUpdate PlayerPrefs key. It then fills the title and localized message, opens the window and
 * logs an analytics event with the version.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class NewInUpdateWindow : MonoBehaviour {

    private static NewInUpdateWindow _instance;
    private IElementAnimator _animator;

    public Text Title;
    public Text Message;

    private static void GenerateWindow()
    {
        _instance = FindObjectOfType<NewInUpdateWindow>();

        if (_instance == null)
        {
            GameObject prefab = Instantiate(Resources.Load("Prefab/Hungar/NewInUpdateWindow") as GameObject);
            _instance = prefab.GetComponentInChildren<NewInUpdateWindow>(true);
            // The animator is fetched only for a newly instantiated prefab; a window found in the
            // scene shows and hides with SetActive.
            _instance._animator = _instance.GetComponent<IElementAnimator>();
            if (_instance._animator != null)
            {
                _instance._animator.Init(false);
            }
        }
    }

    public static void Show()
    {
        // Players still in the tutorial get this version marked as seen, so they never see the
        // popup for it later.
        if (HungarTutorial.GetStep() < 13)
        {
            PlayerPrefs.SetString("NewInUpdate", Constants.LAST_VERSION);
            return;
        }

        if (PlayerPrefs.GetString("NewInUpdate", string.Empty) == Constants.LAST_VERSION)
        {
            return;
        }

        if (_instance == null)
        {
            GenerateWindow();
        }

        _instance.Title.text = Localizator.s("NewInUpdate_title") + " " + Constants.LAST_VERSION;
        _instance.Message.text = Localizator.GetLanguage() == SystemLanguage.Russian ? Constants.UPDATE_MESSAGE_RU : Constants.UPDATE_MESSAGE_EN;

        if (_instance._animator != null)
        {
            _instance._animator.Show();
        }
        else
        {
            _instance.gameObject.SetActive(true);
        }

        // Stored after showing, so later calls for the same version return early.
        PlayerPrefs.SetString("NewInUpdate", Constants.LAST_VERSION);

        Amplitude.Instance.logEvent("version_window_opened", new Dictionary<string, object> {
                        { "version", Constants.LAST_VERSION }
                    });
    }

    public void Hide()
    {
        if (_animator != null)
        {
            _animator.Hide();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
