using System;
using UnityEngine;

[Serializable]
public class Technology
{
    public enum Type { Armor, Engine, Gun, Tower, Track }
    [Serializable]
    public class Level
    {
        public int Price;
        public int DeliverySeconds;
        public RequirementType Requirement;
        // Multiplier of the technology's stat once this level is installed (Tower: of the reload time).
        public float Bonus;
    }
    [Serializable]
    public class ClassLevels
    {
        public Level[] Levels;
    }
    public int ID;
    public string Name;
    public string Description;
    public Sprite BigIcon;
    public Sprite SmallIcon;
    public Type TechnoType;
    // Levels by tank class.
    public ClassLevels[] TankClass;
}
