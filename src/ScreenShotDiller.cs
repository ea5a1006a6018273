/*
 * Hides the listed objects, writes a numbered screenshot file on the next Update, and shows the
 * objects again one Update later.
 */
using UnityEngine;

public class ScreenShotDiller : MonoBehaviour
{
    public GameObject[] OffOnScreenshot;

    public int ScreenShotNum;

    bool _makeScreen;
    bool _screenComplete;

    /// <summary>
    /// Can also be run from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Make srceenshot")]
    public void OnBackClick()
    {
        _makeScreen = true;

        foreach (var item in OffOnScreenshot)
        {
            item.SetActive(false);
        }
    }

    void Update()
    {
        // Capturing one frame after hiding ensures the objects are already off; re-enabling waits
        // a further frame.
        if( _makeScreen ) {
            ScreenCapture.CaptureScreenshot("screen_" + ScreenShotNum + ".png");
            ScreenShotNum++;

            _makeScreen = false;
            _screenComplete = true;
        } else if( _screenComplete ) {
            foreach( var item in OffOnScreenshot ) {
                item.SetActive( true );
            }
            _screenComplete = false;
        }
    }
}
