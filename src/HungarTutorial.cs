using System;
using UnityEngine;

public class HungarTutorial : MonoBehaviour
{
    public enum TutorialState { None, TechnoWindow }
    public static HungarTutorial instantiate;
    public static bool isActive;
    public static TutorialState State;
    public int Step;
    public Action CheckActiveOnLevelUp;
    /// <summary>The garage tutorial's step, kept in the save (0 for a new player).</summary>
    public static int GetStep() { return Dordevel.SavePrefs.GetInt("HungarTutorial", 0); }
    public void Init() { }
}
