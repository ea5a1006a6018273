using System;
using UnityEngine;

public class ExperienceWindow : MonoBehaviour
{
    public Action OnHide;
    public void Init() { }
}
