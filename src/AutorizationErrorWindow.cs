/*
 * Window that Init hides and Show makes visible after binding its two buttons to the given retry
 * and offline callbacks. Each button hides the window before it calls its callback, so the
 * callback may show the window again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Shown when the sign-in failed: one button tries again, the other goes on offline.</summary>
public class AutorizationErrorWindow : MonoBehaviour
{
    public Button RetryButton;
    public Button OfflineButton;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void Show(Action retry, Action offline)
    {
        Debug.Log("AutorizationErrorWindow: sign-in failed, retry or go on offline");
        // Listeners are cleared first so that repeated Show calls replace the earlier callbacks
        // instead of stacking them.
        RetryButton.onClick.RemoveAllListeners();
        RetryButton.onClick.AddListener(() => { gameObject.SetActive(false); retry(); });
        OfflineButton.onClick.RemoveAllListeners();
        OfflineButton.onClick.AddListener(() => { gameObject.SetActive(false); offline(); });
        gameObject.SetActive(true);
    }
}
