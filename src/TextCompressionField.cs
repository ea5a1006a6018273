using UnityEngine;
using UnityEngine.UI;

/// <summary>A label whose text is squeezed to its width on screen; here it passes the text to its Text.</summary>
public class TextCompressionField : MonoBehaviour
{
    public Text TextComponent;

    public string text
    {
        get { return TextComponent.text; }
        set { TextComponent.text = value; }
    }
}
