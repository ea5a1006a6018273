/*
 * Shows the player's name, the premium status with time remaining, and an online indicator. Update
 * refreshes the premium text about once a second. The crown and colors change only when premium
 * starts or ends. Awake subscribes to the ping event and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HungarTopBarNameField : MonoBehaviour
{
    [SerializeField]
    NameTextField name;
    [SerializeField]
    GameObject crown;
    [SerializeField]
    Text premiumStatusText;
    [SerializeField]
    Color nameNormalColor;
    [SerializeField]
    Color statusNormalColor;
    [SerializeField]
    Color premiumColor;
    [SerializeField]
    GameObject shopButton;
    [SerializeField]
    Color onlineStatusColor;
    [SerializeField]
    Color offlineStatusColor;
    [SerializeField]
    Image onlineStatus;


    /// <summary>
    /// Tracks which styling is applied, so colors and the crown change only on a transition.
    /// </summary>
    bool premiumActive = false;
    float refreshTimer = 0;

    public void Refresh()
    {
        name.text = StaticData.PlayerParams.Name;
        RefreshTime();
    }

    /// <summary>
    /// Applies premium or normal styling only when it differs from what premiumActive records.
    /// </summary>
    void Refresh(bool active)
    {
        if (active)
        {
            if (!premiumActive)
            {
                crown.SetActive(true);
                name.TextComponent.color = premiumColor;
                premiumStatusText.color = premiumColor;
                premiumActive = true;
            }
        }
        else
        {
            if (premiumActive)
            {
                crown.SetActive(false);
                name.TextComponent.color = nameNormalColor;
                premiumStatusText.color = statusNormalColor;
                premiumActive = false;
            }
        }
    }

    void RefreshTime()
    {
        System.TimeSpan span = StaticData.PremiumTime;
        string message;
        // Any positive time left counts as active premium.
        if (span.TotalSeconds > 0)
        {
            if (!premiumActive)
            {
                Refresh(true);
            }
            message = Localizator.s("premium") + " ";

            if (span.TotalDays >= 1)
            {
                // Whole days are rounded up: 1.2 days shows "2 days", and exactly 1 day shows "1
                // day".
                int totalDays = (int)System.Math.Ceiling(span.TotalDays);
                message += totalDays + " ";
                if (totalDays == 1)
                {
                    message += Localizator.s("day");
                }
                else
                {
                    message += Localizator.s("days");
                }
            }
            else if (span.TotalHours >= 1)
            {
                // Between one hour and one day the format is hours:minutes. Example: 5 h 3 min
                // shows "5:03".
                message += span.Hours + ":" + span.Minutes.ToString("00");
            }
            else
            {
                // Under an hour the format is minutes:seconds. Example: 7 min 9 s shows "7:09".
                message += span.Minutes + ":" + span.Seconds.ToString("00");
            }
        }
        else
        {
            if (premiumActive)
            {
                Refresh(false);
            }
            message = Localizator.s("not_active");
        }

        premiumStatusText.text = message;
    }

    void Update()
    {
        // Unscaled time keeps the countdown running while the game is paused by timeScale.
        refreshTimer += Time.unscaledDeltaTime;
        if (refreshTimer >= 1)
        {
            RefreshTime();
            // Resetting to 0 drops any overshoot past one second.
            refreshTimer = 0;
        }
    }

    void CheckOnlineStatus(bool status)
    {
        onlineStatus.color = status ? onlineStatusColor : offlineStatusColor;
    }

    void OnDestroy()
    {
        DataBasePing.OnCheck.RemoveListener(CheckOnlineStatus);
    }

    void Awake()
    {
        // Sets the indicator from the current state first, then follows later ping results.
        CheckOnlineStatus(DataBasePing.IsOnline);
        DataBasePing.OnCheck.AddListener(CheckOnlineStatus);
    }
}
