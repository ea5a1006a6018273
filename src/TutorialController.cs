using System.Collections.Generic;
using UnityEngine;
using Dordevel;

/// <summary>
/// A tutorial run in steps. Init makes it Active while its TutorialName (the class name when none is set) is
/// not saved as done; setting Step runs Action for that step.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public bool Active;
    public string TutorialName;
    protected int _step;

    public int Step
    {
        get { return _step; }
        set
        {
            _step = value;
            Action();
        }
    }

    public virtual void Init()
    {
        if (string.IsNullOrEmpty(TutorialName))
            TutorialName = GetType().Name;
        Active = SavePrefs.GetInt(TutorialName, 0) == 0;
    }

    public virtual void Action() { }

    public virtual void StartTutorial()
    {
        Step = 0;
    }

    public void SendAnalitic()
    {
        Amplitude.Instance.logEvent("tutorial_step", new Dictionary<string, object> { { "name", TutorialName }, { "step", _step } });
    }
}
