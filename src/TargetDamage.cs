using System;
using UnityEngine;

public class TargetDamage : MonoBehaviour
{
    public static void Show(string text, Vector3 position, float size) { }
}
