/*
 * Serializable ranges for rolling a bot's strength from difficulty, plus the behaviour enum that
 * BotDifficulty assigns.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BotStrenght
{
    public float Min;
    public float Max;
    public float DifficultyCoef;
    public float AdditionValue;
    public BotBehaviorType BehaviorType;

    /// <summary>
    /// The upper bound blends Max toward Max*difficulty: Min 0, Max 10, DifficultyCoef 0.5 and
    /// difficulty 0.2 give Range(0, 6) plus AdditionValue.
    /// </summary>
    public float GetValue(float difficulty)
    {
        return UnityEngine.Random.Range(Min, Max * (1 - DifficultyCoef) + Max * (DifficultyCoef * difficulty)) + AdditionValue;
    }

    public enum BotBehaviorType
    {
        Normal,
        Agressive,
        Fearful
    };
}

[System.Serializable]
public class BotStrenghtMatch
{
    public List<BotStrenght> BotStrenghts;
}
