using UnityEngine;

/// <summary>
/// What a driven machine on the map offers its driver (the bots' TankDuelist, the map's Vehicle).
/// </summary>
public interface IVehicleControl
{
    Vector3 RaycastFrontPositionWorld { get; }
    Vector3 RaycastFrontPositionLocal { get; }
    Rigidbody rigidbody { get; }
    int direction { get; set; }
    bool CanMove { get; }
    Vector3 forward { get; }
    float speed { get; }
    float gasInput { get; set; }
    float steerInput { get; set; }
    float brakeInput { get; set; }
}
