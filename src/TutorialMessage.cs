using System;
using UnityEngine;

public class TutorialMessage : MonoBehaviour
{
    public Action OnHide;
    public void Init(bool active = false) { }
    public void Show(string text = "", string counter = "", float time = 0) { }
    public void Hide() { }
    public void InstantHide() { }
}
