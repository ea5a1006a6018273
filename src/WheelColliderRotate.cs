/*
 * Each physics step copies the wheel collider's world pose onto this transform, then adds the
 * collider object's own local Y rotation to the resulting local yaw.
 */
using UnityEngine;

public class WheelColliderRotate : MonoBehaviour {

	public WheelCollider WheelCollider;
	private Vector3 _position;
	private Quaternion _quaternion;



	private void FixedUpdate () {
		WheelCollider.GetWorldPose(out _position, out _quaternion);
        transform.position = _position;
        transform.rotation = _quaternion;
        Vector3 localEuler = transform.localEulerAngles;
        localEuler.y += WheelCollider.transform.localEulerAngles.y;
        transform.localEulerAngles = localEuler;
    }
}
