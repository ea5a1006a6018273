/*
 * Keeps a single instance holding a four-sided area, built from four corner transforms, and tests
 * whether a point lies inside it on the horizontal plane; it also picks random NavMesh points near
 * a given point. Awake turns each side into line coefficients that CheckBorder reads. The static
 * members return false or zero while no instance exists.
 */
using UnityEngine;
using UnityEngine.AI;

public class RandomNavigation : MonoBehaviour
{

    private static RandomNavigation _instance;
    public Transform LeftTop;
    public Transform RightTop;
    public Transform LeftBot;
    public Transform RightBot;
    public Transform Center;

    private Vector3 _leftKoef;
    private Vector3 _rightKoef;
    private Vector3 _topKoef;
    private Vector3 _botKoef;

    private Vector3 _upOffset = new Vector3(0, 50, 0);

    void Awake()
    {
        _instance = this;
        _leftKoef = GetKoef(LeftTop.position, LeftBot.position);
        _rightKoef = GetKoef(RightTop.position, RightBot.position);
        
        _topKoef = GetKoef(LeftTop.position, RightTop.position);
        _botKoef = GetKoef(LeftBot.position, RightBot.position);
    }

    /// <summary>
    /// Returns the coefficients (a, b, c), stored in x, y and z, of the line a·x + b·z + c = 0
    /// through both points on the XZ plane. For example, (0,0,0) and (0,0,10) give a = -10, b = 0,
    /// c = 0, which is the line x = 0.
    /// </summary>
    Vector3 GetKoef(Vector3 point, Vector3 point2)
    {
        Vector3 koef = Vector3.zero;

        koef.x = point.z - point2.z;
        koef.y = point2.x - point.x;
        koef.z = (point.x * point2.z) - (point2.x * point.z);

        return koef;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Solves the left and right lines for x at the point's z, and the top and bottom lines for z
    /// at the point's x, then requires the point to lie strictly between each pair. The left and
    /// right sides must not run along the x axis, and the top and bottom sides must not run along
    /// z, because those coefficients become divisors.
    /// </summary>
    public static bool CheckBorder(Vector3 point)
    {
        if (_instance == null)
        {
            return false;
        }

        return point.x > (-_instance._leftKoef.y * point.z - _instance._leftKoef.z)/_instance._leftKoef.x
            && point.x < (-_instance._rightKoef.y * point.z - _instance._rightKoef.z) / _instance._rightKoef.x
            && point.z < (-_instance._topKoef.x * point.x - _instance._topKoef.z) / _instance._topKoef.y
            && point.z > (-_instance._botKoef.x * point.x - _instance._botKoef.z) / _instance._botKoef.y;

    }

    /// <summary>
    /// Tries up to 10 times to find a NavMesh position within deltaDistance of a point shifted
    /// sideways by up to deltaSide, at right angles to the direction from basePoint to point. Area
    /// mask 1 limits the search to area 0. If every try fails, point is returned unchanged.
    /// </summary>
    public static Vector3 GetPoint(Vector3 basePoint, Vector3 point, float deltaDistance, float deltaSide)
    {
        const int tryCount = 10;
        for (int i = 0; i < tryCount; i++)
        {
            float distance = Random.Range(-deltaDistance, deltaDistance);
            Vector3 v = point - basePoint;
            v += v.normalized*distance;
            float sideDist = Random.Range(-deltaSide, deltaSide);
            v = new Vector3(v.z, 0, -v.x).normalized * sideDist;
            NavMeshHit hit;
            if (NavMesh.SamplePosition(point + v, out hit, deltaDistance, 1))
            {
                return hit.position;
            }
        }
        return point;
    }

    public static Vector3 center
    {
        get { return _instance == null ? Vector3.zero : _instance.Center.position; }
    }
}
