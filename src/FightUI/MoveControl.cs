using UnityEngine;

namespace FightUI
{
    public class MoveControl : MonoBehaviour
    {
        public Vector2 Direction;
    }
}
