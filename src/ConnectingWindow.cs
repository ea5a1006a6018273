using System;
using UnityEngine;

public class ConnectingWindow : MonoBehaviour
{
    public static void Show(string text) { }
    public static void Hide() { }
}
