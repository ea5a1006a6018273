using System;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public bool Active;
    public int Step;
    public string TutorialName;
    protected int _step;
    public virtual void Init() { }
    public virtual void Action() { }
    public virtual void StartTutorial() { }
    public void SendAnalitic() { }
}
