using UnityEngine;
using UnityEngine.EventSystems;

namespace FightUI
{
    /// <summary>
    /// The move stick: Direction is the drag from where the finger went down, over Radius, each axis
    /// -1..1 (x steers, y is gas); back to zero when the finger lifts.
    /// </summary>
    public class MoveControl : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public Vector2 Direction;
        public float Radius = 100f;

        Vector2 _start;

        public void OnPointerDown(PointerEventData eventData)
        {
            _start = eventData.position;
            Direction = Vector2.zero;
        }

        public void OnDrag(PointerEventData eventData)
        {
            Direction = Vector2.ClampMagnitude((eventData.position - _start) / Radius, 1f);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Direction = Vector2.zero;
        }
    }
}
