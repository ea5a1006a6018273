using UnityEngine;
using UnityEngine.UI;

namespace FightUI
{
    /// <summary>
    /// The panel over the battle with the match time left.
    /// </summary>
    public class TopPanel : MonoBehaviour
    {
        public float TimeLeft;
        public Text TimeText;

        public void SetTime(float timeLeft)
        {
            TimeLeft = Mathf.Max(0f, timeLeft);
            int seconds = Mathf.CeilToInt(TimeLeft);
            TimeText.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
