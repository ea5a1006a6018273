using UnityEngine;
using UnityEngine.UI;

/// <summary>Shows a player's name in its Text.</summary>
public class NameTextField : MonoBehaviour
{
    public Text TextComponent;

    public string text
    {
        get { return TextComponent.text; }
        set { TextComponent.text = value; }
    }
}
