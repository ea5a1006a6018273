/*
 * Serializable mission definition: the level to load, requirements, type and target value, visual
 * and music settings, fuel cost and a bonus reward coefficient.
 */
using UnityEngine;

[System.Serializable]
public class Mission
{
    public string Name;
    public Sprite Icon;
    public string Description;
    public int ID;
    public string LevelName;
    public RequirementType Requirements;

    public MissionType Type;
    public float Value;

    public Texture2D ColorCorrect;

    public string StartGirlText;

    public float FuelCost;

    public string MusicName;
    public float BonusRewardCoef;
    public enum MissionType
    {
        Deathmatch = 0,
    }
}
