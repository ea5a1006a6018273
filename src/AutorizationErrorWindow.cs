using System;
using UnityEngine;

public class AutorizationErrorWindow : MonoBehaviour
{
    public void Init() { }
    public void Show(Action retry, Action offline) { }
}
