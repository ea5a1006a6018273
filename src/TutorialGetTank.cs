using System;
using UnityEngine;

public class TutorialGetTank : MonoBehaviour
{
    public void Init() { }
}
