/*
 * Fills one stat row in the technology preview, with the current value, the value after the next
 * upgrade, a coloured delta and two overlaid fill bars. The values arrive as bar fractions and are
 * shown times 1000.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechnoTankParamElem : MonoBehaviour
{
    public Image FillGreen;
    public Image FillOrange;

    public Color FillPositive;
    public Color FillNegative;
    
    public Text Name;
    public Text Value;
    public Text DeltaValue;

    public Image Icon;

    public Color PositiveDeltaColor;
    public Color NegativeDeltaColor;
    
    public void Show(string name, float value, float newValue, Sprite icon)
    {
        Name.text = Localizator.s(name);
        Value.text = (value * 1000).ToString("F0");
        // The delta is truncated toward zero in thousandths. For example, 0.4501 minus 0.45 gives
        // 0, so the delta text is hidden.
        int delta = (int)((newValue - value) * 1000);
        if (delta == 0)
        {
            DeltaValue.gameObject.SetActive(false);
        }
        else
        {
            DeltaValue.gameObject.SetActive(true);
            if (delta > 0)
            {
                DeltaValue.text = "+" + delta;
                DeltaValue.color = PositiveDeltaColor;
            }
            else
            {
                DeltaValue.text = delta.ToString();
                DeltaValue.color = NegativeDeltaColor;
            }
        }
        // The smaller of the two fractions always goes in the green bar and the larger in the
        // orange bar. The orange bar's colour marks whether the change is a gain or a loss.
        if (newValue >= value)
        {
            FillGreen.fillAmount = value;
            FillOrange.fillAmount = newValue;
            FillOrange.color = FillPositive;
        }
        else
        {
            FillGreen.fillAmount = newValue;
            FillOrange.fillAmount = value;
            FillOrange.color = FillNegative;
        }
        Icon.sprite = icon;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
