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
    public static int GetStep() { return 0; }
    public void Init() { }
}
