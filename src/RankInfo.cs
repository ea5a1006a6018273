using System;
using UnityEngine;

[Serializable]
public class RankInfo
{
    public string Name;
    public Sprite Icon;
    // The player level from which this rank is held.
    public int Level;
}
