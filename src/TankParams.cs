using System;
using UnityEngine;

[Serializable]
public class TankParams
{
    public int ID;
    public string Name;
    public Sprite Icon;
    public int Class;
    public RequirementType Requirements;
}
