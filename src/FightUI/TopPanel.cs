using UnityEngine;

namespace FightUI
{
    public class TopPanel : MonoBehaviour
    {
        public float TimeLeft; public void Hide() { }
    }
}
