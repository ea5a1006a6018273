using UnityEngine;
using UnityEngine.UI;

public class NameTextField : MonoBehaviour
{
    public Text TextComponent;
    public string text;
}
