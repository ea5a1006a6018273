/*
 * Card in a RotateScroll that forwards its pointer and drag events to the scroll, so pressing or
 * dragging on a card moves the whole row. Init, called when RotateScroll collects its children,
 * must come before any event. OnClick fires only when the click ends within ClickSensetive pixels
 * of the press, so a drag does not count as a click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class RotateScrollElement : MonoBehaviour, IPointerClickHandler
    , IDragHandler,
    IPointerDownHandler,
    IPointerUpHandler,
    IEndDragHandler,
    IBeginDragHandler {
    public float ClickSensetive = 5;
    public UnityEvent OnClick;

    protected RotateScroll _scroll;

    Vector3 _pointerDownPosition;

    public virtual void Init( RotateScroll scroll ) {
        _scroll = scroll;
	}

	public virtual void SetTargetSelf() {
		_scroll.SetTargetCard( transform );
	}

	public void OnDrag( PointerEventData eventData )
    {
		_scroll.OnDrag( eventData );
	}

    public void OnPointerClick( PointerEventData eventData )
    {
        if (Vector3.Distance(_pointerDownPosition, eventData.position) < ClickSensetive) {
            if (OnClick != null)
                OnClick.Invoke();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _pointerDownPosition = eventData.position;
        _scroll.OnPointerDown( eventData );
    }

    public void OnPointerUp( PointerEventData eventData )
    {
		_scroll.OnPointerUp( eventData );
    }

    public void OnEndDrag( PointerEventData eventData )
    {
        _scroll.OnEndDrag( eventData );
	}

    public void OnBeginDrag( PointerEventData eventData )
    {
		_scroll.OnBeginDrag( eventData );
	}
}
