/*
 * Fades a CanvasGroup's alpha in or out over ShowTime or HideTime seconds of unscaled time. Show
 * activates the object and starts the fade-in, Hide starts the fade-out, and Update steps alpha
 * every frame until it reaches 1 or 0. At that point OnShow fires, or OnHide and then the callback
 * given to Hide. InstantShow and InstantHide set alpha and active state directly and raise no
 * events.
 */
using System;
using UnityEngine;

public class EasyHideAnimator : MonoBehaviour, IElementAnimator
{
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Fade state read by Refresh: 1 fades in, -1 fades out and 0 is idle. Reaching full or zero
    /// alpha resets it to 0.
    /// </summary>
    private int hideDirection;
    private Action hideCallback;
    public float ShowTime = 0.3f, HideTime = 0.3f;
    void Awake()
    {
        Init(false);
    }
    public void Init(bool callCallbackAfterAnimation = false)
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
            // A CanvasGroup added here starts fully transparent, so the first Show fades in from
            // nothing. An existing one keeps its own alpha.
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
                canvasGroup.alpha = 0;
            }
        }
    }
    public void Show()
    {
        hideDirection = 1;
        gameObject.SetActive(true);
    }
    public void Hide(Action onHideCallback)
    {
        // Only starts the fade; the GameObject stays active after alpha reaches 0.
        hideDirection = -1;
        hideCallback = onHideCallback;
    }
    public void InstantShow()
    {
        canvasGroup.alpha = 1;
        gameObject.SetActive(true);
    }
    public void InstantHide()
    {
        canvasGroup.alpha = 0;
        gameObject.SetActive(false);
    }
    public void SetShowHidePosition(Vector3 showPosition, Vector3 hidePosition) { }
    void Update()
    {
        // Unscaled time keeps fades running while Time.timeScale is 0.
        Refresh(Time.unscaledDeltaTime);
    }
    void Refresh(float timeDelta)
    {
        if (hideDirection == 1)
        {
            // Each step is timeDelta/ShowTime. With ShowTime 0.3 and a 60 fps frame of about
            // 0.0167 s, alpha rises about 0.056, so a fade from 0 takes about 18 frames.
            canvasGroup.alpha += 1 / ShowTime * timeDelta;
            if (canvasGroup.alpha >= 1)
            {
                canvasGroup.alpha = 1;
                hideDirection = 0;
                if (OnShow != null)
                    OnShow();
            }
        }
        else if (hideDirection == -1)
        {
            canvasGroup.alpha -= 1 / HideTime * timeDelta;
            if (canvasGroup.alpha <= 0)
            {
                canvasGroup.alpha = 0;
                hideDirection = 0;
                if (OnHide != null)
                    OnHide();
                if (hideCallback != null)
                    hideCallback();
            }
        }
    }
    public Action OnShow { get; set; }
    public Action OnHide { get; set; }
}
