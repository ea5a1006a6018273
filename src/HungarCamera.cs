/*
 * Runs an orbit camera in which the camera child sits at an offset from a pivot transform and
 * dragging the pointer turns the pivot. OnDrag turns the pivot directly and blends the drag into a
 * velocity. After release, Update keeps applying that velocity: pitch slows to zero and yaw
 * settles into a steady spin. After each turn the pitch is clamped and a sphere cast pulls the
 * camera in front of geometry. MovePosition tweens the pivot and camera to a preset, and the
 * static wrapper reaches it through the single live instance.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class HungarCamera : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Amount per frame by which the velocity moves toward its target once the pointer is released.
    /// </summary>
    public float Acceleration = 0.01f;
    public float MaxSpeed = 20f;
    public float RotateSpeed = 2f;
    public float MinAngleX = -20f;
    public float MaxAngleX = 20f;
    public float DragKoef = 0.1f;
    /// <summary>
    /// Radius of the collision sphere; half of it is also kept as clearance when the camera is
    /// pulled in.
    /// </summary>
    public float CameraSize = 0.2f;
    /// <summary>
    /// Smallest hit distance used when scaling the offset, so a very close hit cannot collapse the
    /// camera onto the pivot.
    /// </summary>
    public float MinDistance = 2f;

    public Transform RotatePoint;
    public Transform CameraTransform;
    public CameraPositionParams[] CameraPositions;
    public Texture2D ColorCorrection;

    /// <summary>
    /// Per-frame change of the pivot's Euler angles: x is pitch and y is yaw.
    /// </summary>
    private Vector3 _rotateVelocity = Vector3.zero;
    private bool _pointerDown;
    private float _rotateVelositySign;
    private float _cameraDistance;
    private Vector3 _cameraBasePosition;
    private Sequence _movePositionSequence;
    private static HungarCamera _instance;
    /// <summary>
    /// Set by OnDrag and cleared by the next Update that sees the pointer still down.
    /// </summary>
    private bool _dragged;
    /// <summary>
    /// Preset chosen by the last successful MovePosition; Update and OnDrag read its LockRotation.
    /// </summary>
    private CameraPositionParams _currentCameraPositionParams;

    [Serializable]
    public class CameraPositionParams
    {
        public CameraPositionType Type;
        public Vector3 CameraPosition;
        public Vector3 CameraRotation;
        public Vector3 PointPosition;
        public Vector3 PointRotation;
        public bool LockRotation;
    }

    private void Start()
    {
        if (ColorCorrection != null)
        {
            // Passing true also finds the effect on inactive children.
            AmplifyColorEffect amplifyColorEffect = CameraTransform.GetComponentInChildren<AmplifyColorEffect>(true);
            if (amplifyColorEffect != null)
            {
                amplifyColorEffect.LutTexture = ColorCorrection;
            }
        }
        // Distance and base offset are captured before the first move so collision scaling is
        // relative to the scene-authored placement; each move then carries both to its offset.
        _cameraDistance = (RotatePoint.position - CameraTransform.position).magnitude;
        _cameraBasePosition = CameraTransform.localPosition;
        StaticController.Camera.gameObject.SetActive(false);
        _instance = this;
        _dragged = false;
        // Must come after _instance is assigned, because MovePositionStatic returns early while it
        // is null.
        MovePositionStatic(CameraPositionType.Center);
    }

    private void Update()
    {
        // Inertia is dropped, but the collision check still runs because an active move tween
        // keeps changing the base offset.
        if (_currentCameraPositionParams.LockRotation)
        {
            _rotateVelocity = Vector3.zero;
            CollisionCheck();
            return;
        }

        if (!_pointerDown)
        {
            // Pitch speed falls by Acceleration each frame until it is within one step of zero,
            // then snaps to zero.
            if (Mathf.Abs(_rotateVelocity.x) > Acceleration)
            {
                _rotateVelocity.x -= Acceleration * Mathf.Sign(_rotateVelocity.x);
            }
            else
            {
                _rotateVelocity.x = 0f;
            }

            // Yaw heads toward RotateSpeed in the direction it is already turning, and
            // Mathf.Sign(0) is 1. With Acceleration 0.01 and RotateSpeed 2, a y of -0.5 becomes
            // -0.51 and keeps falling toward -2, while 2.5 becomes 2.49.
            _rotateVelositySign = Mathf.Sign(_rotateVelocity.y);
            if (Mathf.Abs(_rotateVelocity.y - RotateSpeed * _rotateVelositySign) > Acceleration)
            {
                _rotateVelocity.y -= Acceleration * Mathf.Sign(_rotateVelocity.y - RotateSpeed * _rotateVelositySign);
            }
            else
            {
                _rotateVelocity.y = RotateSpeed * _rotateVelositySign;
            }

            RotatePoint.localEulerAngles += _rotateVelocity;


            CheckAngle();
            CollisionCheck();
        }
        else if (!_dragged)
        {
            // Holding the pointer still halves the velocity each frame, so a release without
            // movement leaves little inertia.
            _rotateVelocity *= 0.5f;
        }
        else
        {
            _dragged = false;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_currentCameraPositionParams.LockRotation)
        {
            return;
        }

        // Vertical drag becomes pitch and horizontal drag becomes yaw, scaled by screen width.
        // Example: a delta x of 100 on a 1000-pixel screen with DragKoef 0.1 gives a yaw of 0.01.
        Vector3 nextDelta = new Vector3(eventData.delta.y, eventData.delta.x) * DragKoef / Screen.width;
        if (nextDelta.magnitude > MaxSpeed)
        {
            nextDelta *= (MaxSpeed / nextDelta.magnitude);
        }

        RotatePoint.localEulerAngles += nextDelta;

        CheckAngle();
        CollisionCheck();

        // Half the old velocity is mixed with half the new delta, which smooths the speed carried
        // into the release.
        _rotateVelocity = _rotateVelocity * 0.5f + nextDelta * 0.5f;
        _dragged = true;
    }

    private void CheckAngle()
    {
        Vector3 angle = RotatePoint.localEulerAngles;
        // Only the pitch is clamped; yaw can turn without limit.
        angle = Utils.NormolizedAngle(angle);

        if (angle.x < MinAngleX)
        {
            angle.x = MinAngleX;
        }
        else if (angle.x > MaxAngleX)
        {
            angle.x = MaxAngleX;
        }

        RotatePoint.localEulerAngles = angle;
    }

    private void CollisionCheck()
    {
        RaycastHit hit;
        // Casts from the pivot toward the camera over the current distance, using only the camera
        // hit layers.
        if (Physics.SphereCast(RotatePoint.position, CameraSize, CameraTransform.position - RotatePoint.position, out hit, _cameraDistance, Constants.CAMERA_HIT_LAYER_MASK))
        {
            // Example: with a distance of 10, a hit at 4 and CameraSize 0.2, the offset is scaled
            // by (4 - 0.1) / 10 = 0.39.
            CameraTransform.localPosition = _cameraBasePosition * ((Mathf.Max(hit.distance, MinDistance) - CameraSize / 2f) / _cameraDistance);
        }
        else
        {
            // With no hit, the same example scales the offset by 1 - 0.1 / 10 = 0.99.
            CameraTransform.localPosition = _cameraBasePosition * (1f - CameraSize / 2f / _cameraDistance);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _pointerDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pointerDown = false;
    }

    public static void MovePositionStatic(CameraPositionType positionType)
    {
        if (_instance == null)
        {
            return;
        }

        _instance.MovePosition(positionType);
    }

    public void MovePosition(CameraPositionType positionType)
    {
        // Kill(false) stops the running move where it is, so the new tweens start from the current
        // state.
        if (_movePositionSequence != null)
        {
            _movePositionSequence.Kill(false);
        }

        for (int i = 0; i < CameraPositions.Length; i++)
        {
            if (CameraPositions[i].Type == positionType)
            {
                // All four one-second tweens run together. The base-offset setter also recomputes
                // _cameraDistance, so collision scaling follows the tweened offset.
                _movePositionSequence = DOTween.Sequence();
                _movePositionSequence
                    .Append(DOTween.To(() => { return _cameraBasePosition; }, x => { _cameraBasePosition = x; _cameraDistance = x.magnitude; }, CameraPositions[i].CameraPosition, 1f))
                    .Join(CameraTransform.DOLocalRotate(CameraPositions[i].CameraRotation, 1f))
                    .Join(RotatePoint.DOLocalMove(CameraPositions[i].PointPosition, 1f))
                    .Join(RotatePoint.DOLocalRotate(CameraPositions[i].PointRotation, 1f));
                _movePositionSequence.Play();

                // Set when the move starts, so LockRotation takes effect right away. If no preset
                // matches, the old move is still killed and these parameters stay as they were.
                _currentCameraPositionParams = CameraPositions[i];
                break;
            }
        }
    }

    void OnDestroy()
    {
        // Clearing the instance turns MovePositionStatic into a no-op after this camera is
        // destroyed.
        _instance = null;
    }
    /// <summary>
    /// Matched against the Type of each CameraPositions entry; the first matching entry is used.
    /// </summary>
    public enum CameraPositionType
    {
        Center,
        TopLeft,
        TopRight,
        MainGun,
        Tower,
        Track,
        Armor,
        Engine,
        Top,
    }
}
