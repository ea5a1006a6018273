using System;

public interface IElementAnimator
{
    Action OnShow { get; set; }
    Action OnHide { get; set; }
    void Init(bool active);
    void Show();
    void Hide(Action onHide = null);
    void InstantHide();
}
