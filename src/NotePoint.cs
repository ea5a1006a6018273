/*
 * On each physics step, puts this object at the Target's position and then adds Offset, in local
 * axes when OffsetInLocal is set and in world space otherwise.
 */
using UnityEngine;

public class NotePoint : MonoBehaviour
{
	public Transform Target;
	public Vector3 Offset;
	public bool OffsetInLocal;

	private Transform _myTransform;

	private void Awake()
	{
		_myTransform = transform;
	}

	private void FixedUpdate()
	{
		_myTransform.position = Target.position;
		if (OffsetInLocal)
			_myTransform.localPosition += Offset;
		else
			_myTransform.position += Offset;
	}
}
