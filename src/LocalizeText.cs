/*
 * On Awake, writes Localizator.s of the text field into the Text on the same GameObject,
 * upper-cased when upper is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
    public string text;
    public bool upper;
    private void Awake()
    {
        string t = Localizator.s(text);
        if (upper)
            t = t.ToUpper();
        GetComponent<Text>().text = t;
    }
}
