using UnityEngine;

namespace FightUI
{
    public class CameraControl : MonoBehaviour
    {
        public bool ZoomIsActive; public void Reset() { }
    }
}
