using System;
using UnityEngine;

public class QualityWindow : MonoBehaviour
{
    public static void Show(Action onClose) { }
}
