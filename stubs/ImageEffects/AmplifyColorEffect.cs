// Stand-in for Amplify Color's AmplifyColorEffect camera effect: holds its colour-grading LUT.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public Texture2D LutTexture;
}
