using System;
using UnityEngine;

public class TechnologiesList : ScriptableObject
{
    public static TechnologiesList Instance;
    public Technology[] Technologies;
    public Sprite[] LevelIcons;
}
