using System;
using UnityEngine;

[Serializable]
public class RankInfo
{
    public string Name;
    public Sprite Icon;
}
