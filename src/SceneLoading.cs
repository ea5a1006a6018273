/*
 * Loading screen that asynchronously loads the scene named in StaticData.CurrentScene and shows
 * its progress on loadingBar each frame until the load completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class SceneLoading : MonoBehaviour
{
    public Image loadingBar;
    public Text NoteText;
    public Image LoadingCircle;
    public float LoadingCircleSpeed = 190.476190f;

    

    static bool loaded = false;
    
    float secondHalfLoading;
    float startTime;
    float midTime;

    AsyncOperation loading;

    void Awake()
    {
        LoadingCircle.gameObject.SetActive(false);
    }

    static void SceneManager_activeSceneChanged(Scene arg1, LoadSceneMode mode)
    {
        
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the wait below spans frames.
    /// </summary>
    IEnumerator Start()
    {      
        secondHalfLoading = 0;

        startTime = Time.realtimeSinceStartup; //GET START TIME

        // Loads in the default single mode, so this loading scene is unloaded once the new one
        // activates.
        loading = SceneManager.LoadSceneAsync(StaticData.CurrentScene);

        yield return ProgressCoroutine();
    }

    IEnumerator LoadLevelWithProgress(string level)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(level);
        while (!async.isDone)
        {
            yield return null;
        }
    }

    IEnumerator ProgressCoroutine()
    {
        while(!loading.isDone)
        {
            // Progress at or above 0.9 is drawn as 90 percent of its value (0.9 shows 0.81), so
            // the bar never reaches full.
            if (loading.progress >= 0.9f)
            {
                loadingBar.fillAmount = loading.progress * 0.9f;
            }
            else
            {
                loadingBar.fillAmount = loading.progress;
            }
            yield return null;
        }
        yield return loading;
    }

    void OnDestroy()
    {
    }
}
