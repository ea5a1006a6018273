using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tutorial hint with its text and a counter ("1/3"), faded in and out on real time. Show with a time
/// hides it again after that many seconds; OnHide runs at the end of every animated hide (not of
/// InstantHide).
/// </summary>
public class TutorialMessage : MonoBehaviour
{
    public Action OnHide;
    public Text Text;
    public Text Counter;
    public CanvasGroup Group;
    public float FadeTime = 0.3f;

    Tween _tween;

    public void Init(bool active = false)
    {
        Kill();
        Group.alpha = active ? 1f : 0f;
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Empty text keeps the one shown before.
    /// </summary>
    public void Show(string text = "", string counter = "", float time = 0)
    {
        if (!string.IsNullOrEmpty(text))
            Text.text = text;
        Counter.text = counter;
        Counter.gameObject.SetActive(!string.IsNullOrEmpty(counter));
        Kill();
        gameObject.SetActive(true);
        _tween = Group.DOFade(1f, FadeTime).SetUpdate(true);
        if (time > 0)
            _tween = DOVirtual.DelayedCall(FadeTime + time, Hide);
    }

    public void Hide()
    {
        if (!gameObject.activeSelf)
            return;
        Kill();
        _tween = Group.DOFade(0f, FadeTime).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            if (OnHide != null)
                OnHide();
        });
    }

    public void InstantHide()
    {
        Kill();
        Group.alpha = 0f;
        gameObject.SetActive(false);
    }

    void Kill()
    {
        if (_tween != null)
            _tween.Kill();
    }

    void OnDestroy()
    {
        Kill();
    }
}
