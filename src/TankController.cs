using System;
using UnityEngine;

public class TankController : MapActiveObject
{
    public Transform FrontRaycast;
    public Transform TargettingTransform;
    public void Init(PlayerParams playerParams, int[] technologies, Func<Vector2> input, bool isBot, float healthKoef, float damageKoef) { }
}
