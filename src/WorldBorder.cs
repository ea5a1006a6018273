using System;
using UnityEngine;

public class WorldBorder : MonoBehaviour
{
    public enum BorderType { Damage }
    public BorderType Type;
}
