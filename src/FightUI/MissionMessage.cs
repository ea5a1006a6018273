using System;
using UnityEngine;

namespace FightUI
{
    public class MissionMessage : MonoBehaviour
    {
        public static Action OnShow;
        public static Action OnHide;
        public static void Show(string title, string text, int stars) { }
    }
}
