using System;
using UnityEngine;

public class NotAwaibleWindow : MonoBehaviour
{
    public static void Show() { }
}
