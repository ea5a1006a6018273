using System;

/// <summary>Shows and hides a UI element with its animation; Init(callCallbackAfterAnimation) comes first.</summary>
public interface IElementAnimator
{
    Action OnShow { get; set; }
    Action OnHide { get; set; }
    void Init(bool callCallbackAfterAnimation);
    void Show();
    void Hide(Action onHideCallback = null);
    void InstantHide();
}
