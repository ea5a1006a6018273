using System;
using UnityEngine;

public class TutorialGraphicsOptimize : MonoBehaviour
{
    public void Init() { }
    public void InstantHide() { }
}
