/*
 * Pins chosen axes of a transform to the values they had when the component started. Start takes a
 * snapshot of position or Euler angles for each configured entry. Every frame, Update copies the
 * snapshot back into only the flagged axes, while unflagged axes keep whatever other code sets.
 * Entries run in array order, so a later entry touching the same axes writes last.
 */
using UnityEngine;

public class FixedTransform : MonoBehaviour
{
    public FixTransfromInfo[] FixTypes;

    private Transform _myTransform;

    /// <summary>
    /// Snapshots shared by all entries: both position types write _position and both angle types
    /// write _angle. If several entries of one kind exist, the last in FixTypes sets the value they
    /// all restore.
    /// </summary>
    private Vector3 _position;
    private Vector3 _angle;
    private Vector3 _tmpVector = Vector3.zero;

    void Start()
    {
        _myTransform = transform;

        foreach (var fixType in FixTypes)
        {
            WriteParam(fixType);
        }
    }

    void Update()
    {
        foreach (var fixType in FixTypes)
        {
            UseParam(fixType);
        }
    }


    [System.Serializable]
    public class FixTransfromInfo
    {
        /// <summary>
        /// None has no case in WriteParam or UseParam, so an entry of that type does nothing.
        /// </summary>
        public FixType Type;

        /// <summary>
        /// An axis set to true is held at its snapshot; a false axis follows the live value.
        /// </summary>
        public bool x;
        public bool y;
        public bool z;
    }

    private void WriteParam(FixTransfromInfo fixInfo)
    {
        switch (fixInfo.Type)
        {
            case FixType.LocalAngle:
                _angle = _myTransform.localEulerAngles;
                break;
            case FixType.WorldAngle:
                _angle = _myTransform.eulerAngles;
                break;
            case FixType.LocalPosition:
                _position = _myTransform.localPosition;
                break;
            case FixType.WorldPosition:
                _position = _myTransform.position;
                break;
        }
    }

    private void UseParam(FixTransfromInfo fixInfo)
    {
        switch (fixInfo.Type)
        {
            case FixType.LocalAngle:
                // Starting from the current angles lets unflagged axes pass through. For example,
                // with only y set and a snapshot y of 90, live angles (10, 45, 0) become (10, 90,
                // 0).
                _tmpVector = _myTransform.localEulerAngles;
                if (fixInfo.x)
                    _tmpVector.x = _angle.x;
                if (fixInfo.y)
                    _tmpVector.y = _angle.y;
                if (fixInfo.z)
                    _tmpVector.z = _angle.z;
                _myTransform.localEulerAngles = _tmpVector;
                break;

            case FixType.WorldAngle:
                _tmpVector = _myTransform.eulerAngles;
                if (fixInfo.x)
                    _tmpVector.x = _angle.x;
                if (fixInfo.y)
                    _tmpVector.y = _angle.y;
                if (fixInfo.z)
                    _tmpVector.z = _angle.z;
                _myTransform.eulerAngles = _tmpVector;
                break;

            case FixType.LocalPosition:
                _tmpVector = _myTransform.localPosition;
                if (fixInfo.x)
                    _tmpVector.x = _position.x;
                if (fixInfo.y)
                    _tmpVector.y = _position.y;
                if (fixInfo.z)
                    _tmpVector.z = _position.z;
                _myTransform.localPosition = _tmpVector;
                break;

            case FixType.WorldPosition:
                _tmpVector = _myTransform.position;
                if (fixInfo.x)
                    _tmpVector.x = _position.x;
                if (fixInfo.y)
                    _tmpVector.y = _position.y;
                if (fixInfo.z)
                    _tmpVector.z = _position.z;
                _myTransform.position = _tmpVector;
                break;
        }
    }


    public enum FixType
    {
        None,
        LocalPosition,
        WorldPosition,
        LocalAngle,
        WorldAngle,
    }
}
