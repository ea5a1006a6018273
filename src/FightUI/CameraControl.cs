using UnityEngine;
using UnityEngine.EventSystems;

namespace FightUI
{
    /// <summary>
    /// Aiming by dragging over the screen: turns the player's aim (and the camera on it) around and up or
    /// down; the binoculars zoom the camera in Constants.MAX_CAMERA_ZOOM times, which is the sniper state.
    /// </summary>
    public class CameraControl : MonoBehaviour, IDragHandler
    {
        public bool ZoomIsActive;
        public float Sensitivity = 0.2f;
        public float FieldOfView = 75f;

        TankController _player;
        float _yaw;
        float _pitch;

        public void Init(TankController player)
        {
            _player = player;
            Reset();
        }

        public void OnDrag(PointerEventData eventData)
        {
            float koef = Sensitivity / (ZoomIsActive ? Constants.MAX_CAMERA_ZOOM : 1f);
            _yaw += eventData.delta.x * koef;
            _pitch = Mathf.Clamp(_pitch - eventData.delta.y * koef, -20f, 20f);
            _player.TargettingTransform.localEulerAngles = new Vector3(_pitch, _yaw, 0f);
        }

        public void Zoom(bool active)
        {
            ZoomIsActive = active;
            StaticController.Camera.fieldOfView = FieldOfView / (active ? Constants.MAX_CAMERA_ZOOM : 1f);
        }

        /// <summary>
        /// Aim straight ahead of the tank, no zoom.
        /// </summary>
        public void Reset()
        {
            _yaw = _pitch = 0f;
            if (_player != null)
                _player.TargettingTransform.localEulerAngles = Vector3.zero;
            Zoom(false);
        }
    }
}
