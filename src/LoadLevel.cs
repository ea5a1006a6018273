/*
 * Shows a loading screen while the scene named in StaticData.CurrentScene loads asynchronously.
 * LoadScene fills in the tip texts, activates the panel and starts the coroutine. The coroutine
 * places the bar and tip panel by tutorial step and fills the bar each frame until loading
 * finishes, and SceneLoaded hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour 
{
	public Image loadingBar;
    public RectTransform LoadingBarTransform;
    public float AnchoredPositionDown;
    public float AnchoredPositionUp;

    public GameObject TutorInfo;
    public Text[] TutorInfoTexts;
    public string[] TutorInfoTextsString;

    public GameObject OfflineWarning;

    private AsyncOperation loading;

    private float _lastTime;

    public void LoadScene()
    {
        for (int i = 0; i < TutorInfoTexts.Length; i++)
        {
            // TutorInfoTextsString is read at the same index, so it needs at least as many entries
            // as TutorInfoTexts.
            TutorInfoTexts[i].text = Localizator.s(TutorInfoTextsString[i]);            
        }

        // The object must be active before StartCoroutine is called, because a coroutine cannot
        // start on an inactive object.
        gameObject.SetActive(true);

        StaticController.ReturnCamera();

        _lastTime = Time.realtimeSinceStartup;
        StartCoroutine(LoadCoroutine());
    }

    private IEnumerator LoadCoroutine()
    {
        var tutorStep = HungarTutorial.GetStep();
        Vector3 loadingBarPosition = LoadingBarTransform.anchoredPosition;
        // Before tutorial step 13, the tip panel is shown and the offline warning is hidden.
        if (tutorStep < 13)
        {
            TutorInfo.SetActive(true);
            loadingBarPosition.y = AnchoredPositionUp;
            OfflineWarning.SetActive(false);
        }
        else
        {
            TutorInfo.SetActive(false);
            loadingBarPosition.y = AnchoredPositionDown;
            OfflineWarning.SetActive(!DataBasePing.IsOnline);
        }
        LoadingBarTransform.anchoredPosition = loadingBarPosition;

        loading = SceneManager.LoadSceneAsync(StaticData.CurrentScene);

        yield return ProgressCoroutine();
    }

    private IEnumerator ProgressCoroutine()
	{
		while (!loading.isDone)
		{
			// Progress is rescaled only from 0.9 upward. For example, 0.45 shows 0.45, while 0.9
			// already shows a full bar.
			if (loading.progress >= 0.9f)
			{
				loadingBar.fillAmount = loading.progress / 0.9f;
			}
			else
			{
				loadingBar.fillAmount = loading.progress;
			}

			yield return null;
		}
        yield return loading;
	}

	private IEnumerator UnloadCoroutine()
	{
		while (!loading.isDone)
		{
			if (loading.progress >= 0.9f)
			{
				loadingBar.fillAmount = 0.1f * loading.progress / 0.9f;
			}
			else
			{
				loadingBar.fillAmount = 0.1f * loading.progress;
			}

			yield return null;
		}

		yield return LoadCoroutine();
	}

    private void OnLevelLoaded()
    {
        
    }

	private void RotateCircle()
	{
        _lastTime = Time.realtimeSinceStartup;
    }

    public void SceneLoaded()
    {
        OnLevelLoaded();
        gameObject.SetActive(false);
    }
}
