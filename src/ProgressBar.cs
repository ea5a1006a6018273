/*
 * Image-based bar whose fillAmount setter stops any running update and starts a short coroutine
 * that applies the value, so only the latest assignment keeps running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ProgressBar : MonoBehaviour
{
    private Image barImg;
    private Coroutine currentCoroutine;

    public float fillAmount
    {
        get
        {
            return barImg.fillAmount;
        }
        set
        {
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }
            currentCoroutine = StartCoroutine(SetProgressBar(value));
        }
    }


    void Awake()
    {
        // Needs an Image on the same object; the property fails until Awake has run.
        barImg = GetComponent<Image>();
    }

    /// <summary>
    /// Writes the target value each frame for half a second.
    /// </summary>
    IEnumerator SetProgressBar(float amount)
    {
        float time = 0.5f;
        while (time > 0)
        {
            // Yields before writing, so reading fillAmount in the same frame as a set returns the
            // old value.
            yield return null;
            time -= Time.deltaTime;
            barImg.fillAmount = amount;
        }
    }
}
