using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A button that shrinks while held; SetPress/SetRelease keep it drawn pressed or not (tabs). A tap on an
/// interactable button invokes OnClick.
/// </summary>
public class AnimatedButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public UnityEvent OnClick = new UnityEvent();
    public bool interactable = true;
    public float PressedScale = 0.9f;

    private bool _pressed;

    public void Init()
    {
        SetRelease();
    }

    public void SetPress()
    {
        _pressed = true;
        Refresh(false);
    }

    public void SetRelease()
    {
        _pressed = false;
        Refresh(false);
    }

    private void Refresh(bool held)
    {
        transform.localScale = Vector3.one * (_pressed || held ? PressedScale : 1f);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (interactable)
            Refresh(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Refresh(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (interactable)
            OnClick.Invoke();
    }
}
