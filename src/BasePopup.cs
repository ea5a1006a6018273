/*
 * Shows and hides a popup window over a blurred background. The window's CanvasGroup alpha and the
 * blur material's _Size change together under timers, and Animator clips play when an animator is
 * set. Init must run first: it copies the blur material, makes sure a CanvasGroup exists, and
 * hides the popup instantly. Show and Hide each stop any running showTimer before starting their
 * own, so a later call cancels an earlier transition. The flag given to Init decides whether the
 * hide callback runs at once or after the fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasePopup : MonoBehaviour, IElementAnimator
{
	public Action OnShow { get; set; }
	public Action OnHide { get; set; }

	public float BlurValue = 1.8f;
	public float BlurTime = 0.4f;

	public Image Background;
	public Material BlurMaterial;

	/// <summary>
	/// Per-instance copy of BlurMaterial, so setting _Size does not change the shared asset.
	/// </summary>
	private Material blurMaterial;

	public GameObject MainWindow;

	public string ShowAnimationName = "PopupShow";
	public string HideAnimationName = "PopupHide";
	public string DefaultState = "default";
	public float HideTime = 0.4f;

	public Animator MainShowAnimator;

	private CanvasGroup mainWindowCanvasGroup;

	private Timer showTimer;

	private bool callCallbackAfterAnimation = false;

	public virtual void Init(bool callCallbackAfterAnimation)
	{
		this.callCallbackAfterAnimation = callCallbackAfterAnimation;

		// The copy is made only once; later Init calls reuse it.
		if (blurMaterial == null && BlurMaterial != null && Background != null)
			blurMaterial = new Material(BlurMaterial);
		if (Background != null)
			Background.material = blurMaterial;

		if (mainWindowCanvasGroup == null)
		{
			mainWindowCanvasGroup = MainWindow.GetComponent<CanvasGroup>();
			if (mainWindowCanvasGroup == null)
				mainWindowCanvasGroup = MainWindow.AddComponent<CanvasGroup>();
		}

		if (MainShowAnimator != null)
			MainShowAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;

		InstantHide();
	}

	public virtual void Show()
	{
		if (showTimer != null)
			showTimer.Stop();

		gameObject.SetActive(true);

		if (MainShowAnimator != null)
		{
			MainShowAnimator.Play(ShowAnimationName);
			// StopAnimation switches the animator to DefaultState on the next frame, so the show
			// clip replays only once the blur timer finishes.
			StartCoroutine(StopAnimation());
		}

		showTimer = Timer.StartTimer(BlurTime, delegate {
			if (blurMaterial != null)
				blurMaterial.SetFloat("_Size", BlurValue);
			mainWindowCanvasGroup.alpha = 1f;

			if (MainShowAnimator != null)
			{
				MainShowAnimator.Play(ShowAnimationName);

				float animationTime = 0f;

				AnimatorClipInfo[] clips = MainShowAnimator.GetCurrentAnimatorClipInfo(0);

				for (int i = 0; i < clips.Length; ++i)
				{
					// The matching clip's length sets the wait before ShowEnd; if no current clip
					// has that name, the wait is zero seconds.
					if (clips[i].clip.name == ShowAnimationName)
					{
						animationTime = clips[i].clip.length;
						break;
					}
				}



				showTimer = Timer.StartTimer(animationTime, ShowEnd, true);
			}
			else
			{
				ShowEnd();
			}
		}, true, delegate (float time) {
			if (blurMaterial != null)
				blurMaterial.SetFloat("_Size", (1 - (time / BlurTime)) * BlurValue);
			mainWindowCanvasGroup.alpha = 1 - (time / BlurTime);
		});
	}

	private void ShowEnd()
	{
		if (MainShowAnimator != null)
			MainShowAnimator.transform.localScale = Vector3.one;

		if (OnShow != null)
			OnShow();
	}

	public virtual void Hide(Action onHideCallback)
	{
		if (showTimer != null)
			showTimer.Stop();

		// Without the after-animation flag, the caller's callback runs before the fade starts.
		if (!callCallbackAfterAnimation && onHideCallback != null)
			onHideCallback();

		float fHideTime = HideTime;

		if (MainShowAnimator != null && !string.IsNullOrEmpty(HideAnimationName))
		{
			MainShowAnimator.Play(HideAnimationName);

			float animationTime = 0f;

			AnimatorClipInfo[] clips = MainShowAnimator.GetCurrentAnimatorClipInfo(0);

			for (int i = 0; i < clips.Length; ++i)
			{
				if (clips[i].clip.name == HideAnimationName)
				{
					animationTime = clips[i].clip.length;
					break;
				}
			}

			// The wait is the longer of HideTime and the hide clip, e.g. a 0.6 s clip with a
			// HideTime of 0.4 waits 0.6 s.
			if (animationTime > fHideTime)
				fHideTime = animationTime;
		}

		showTimer = Timer.StartTimer(fHideTime, delegate {
			if (blurMaterial != null)
				blurMaterial.SetFloat("_Size", 0f);

			mainWindowCanvasGroup.alpha = 0;
			// Deactivating here rather than at the start lets the fade and the hide clip play to
			// the end.
			gameObject.SetActive(false);
			HideEnd(onHideCallback);
		}, true, delegate (float time) {
			if (blurMaterial != null)
				blurMaterial.SetFloat("_Size", (time / fHideTime));
			mainWindowCanvasGroup.alpha = time / fHideTime;
		});
	}

	private void HideEnd(Action onHideCallback)
	{
		if (OnHide != null)
			OnHide();

		if (callCallbackAfterAnimation && onHideCallback != null)
			onHideCallback();
	}

	public virtual void InstantShow()
	{
		if (blurMaterial != null)
			blurMaterial.SetFloat("_Size", BlurValue);

		mainWindowCanvasGroup.alpha = 1;

		if (MainShowAnimator != null)
			MainShowAnimator.Play(ShowAnimationName);

		gameObject.SetActive(true);
	}

	public virtual void InstantHide()
	{
		if (blurMaterial != null)
			blurMaterial.SetFloat("_Size", 0f);

		mainWindowCanvasGroup.alpha = 0;
		gameObject.SetActive(false);
	}

	public void SetShowHidePosition(Vector3 showPosition, Vector3 hidePosition)
	{

	}

	IEnumerator StopAnimation()
	{
		yield return null;
		MainShowAnimator.Play(DefaultState);
	}

	/// <summary>
	/// Stopping the timer keeps its delegates from touching this popup after it is destroyed.
	/// </summary>
	void OnDestroy()
	{
		if (showTimer != null)
			showTimer.Stop();
	}

}
