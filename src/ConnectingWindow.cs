using UnityEngine;
using UnityEngine.UI;

/// <summary>A "connecting" overlay with a message, made on first use and gone with its scene.</summary>
public class ConnectingWindow : MonoBehaviour
{
    public Text Text;

    private static ConnectingWindow instance;

    public static void Show(string text)
    {
        if (instance == null)
            instance = new GameObject("ConnectingWindow").AddComponent<ConnectingWindow>();
        instance.Text.text = text;
        instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        if (instance != null)
            instance.gameObject.SetActive(false);
    }
}
