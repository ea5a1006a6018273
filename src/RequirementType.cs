using System;
using UnityEngine;

[Serializable]
public class RequirementType
{
    public ELevelingType Type;
    public int Value;
    public bool Avaible { get { return true; } }
}
