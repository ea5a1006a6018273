// Stand-in for Standard Assets' UnityStandardAssets.ImageEffects.BlurOptimized camera effect: holds its settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize = 3f;
    }
}
