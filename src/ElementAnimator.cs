/*
 * Each Show or Hide first kills the running fade, so the latest call decides the final alpha and
 * active state. Show activates the object before fading to alpha 1 and calls OnShow at the end.
 * Hide fades to 0, deactivates only when the fade completes, and then calls OnHide. Because the
 * fades ignore Time.timeScale, they still play when it is 0.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fades an element in and out through its CanvasGroup in unscaled time; hidden means inactive.
/// </summary>
public class ElementAnimator : MonoBehaviour, IElementAnimator
{
    public float ShowTime = 0.2f;
    public float HideTime = 0.2f;

    public Action OnShow { get; set; }
    public Action OnHide { get; set; }

    /// <summary>
    /// Set at the start of Show, Hide and InstantHide, not when a fade ends.
    /// </summary>
    protected bool _active;

    private bool _callCallbackAfterAnimation;
    private CanvasGroup _canvasGroup;
    private Tween _tween;

    /// <summary>
    /// Adds a CanvasGroup when the object has none, so the fade works on any object.
    /// </summary>
    private CanvasGroup Group
    {
        get
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
                if (_canvasGroup == null)
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            return _canvasGroup;
        }
    }

    public virtual void Init(bool callCallbackAfterAnimation)
    {
        _callCallbackAfterAnimation = callCallbackAfterAnimation;
    }

    public virtual void Show()
    {
        // Killing the old tween stops a running Hide from deactivating the object after this Show.
        Kill();
        _active = true;
        gameObject.SetActive(true);
        // Fades from the current alpha, so a Show during a Hide rises from wherever the Hide
        // stopped.
        _tween = Group.DOFade(1f, ShowTime).SetUpdate(true).OnComplete(() =>
        {
            if (OnShow != null)
                OnShow();
        });
    }

    /// <summary>The callback runs at once, or after the fade when Init was given true.</summary>
    public virtual void Hide(Action onHideCallback = null)
    {
        Kill();
        _active = false;
        // With Init(false), or before Init is called, the callback runs before the fade starts.
        if (!_callCallbackAfterAnimation && onHideCallback != null)
            onHideCallback();
        _tween = Group.DOFade(0f, HideTime).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            if (OnHide != null)
                OnHide();
            if (_callCallbackAfterAnimation && onHideCallback != null)
                onHideCallback();
        });
    }

    /// <summary>
    /// No tween and no callbacks, so OnHide does not fire.
    /// </summary>
    public virtual void InstantHide()
    {
        Kill();
        _active = false;
        Group.alpha = 0f;
        gameObject.SetActive(false);
    }

    private void Kill()
    {
        // The tween is killed without completing, so a Hide cut short never deactivates the
        // object, never fires OnHide and never runs a deferred callback.
        if (_tween != null)
            _tween.Kill();
        _tween = null;
    }
}
