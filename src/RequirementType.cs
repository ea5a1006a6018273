using System;
using UnityEngine;

[Serializable]
public class RequirementType
{
    public ELevelingType Type;
    public int Value;
    // A level requirement is met from that level on; a negative level is never met (not released).
    public bool Avaible { get { return Value >= 0 && StaticData.PlayerParams.Level >= Value; } }

    // The requirement as the player reads it, e.g. "Level 5".
    public override string ToString()
    {
        return Localizator.s("level") + " " + Value;
    }
}
