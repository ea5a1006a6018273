using UnityEngine;
using System;
#if UNITY_IOS
using UnityEngine.iOS;
#endif

public class NotificationManager : MonoBehaviour
{
    private Action OnNotify;
    public Texture2D Icon;

    private static NotificationManager _instance;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        Init();
    }

    public static NotificationManager GetInstance()
    {
        return _instance;
    }


    public void Init()
    {
        NotificationsMethod.CancelNotifications();
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        NotificationsMethod.CancelNotifications();
        if (Dordevel.SavePrefs.Initialized)
        {
            if (!hasFocus)
            {
                int step = HungarTutorial.GetStep();
                if (step < 13)
                    return;
                NotificationsMethod.SendFuelNotification(Icon);
                NotificationsMethod.SendTechnoNotification(Icon);
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        NotificationsMethod.CancelNotifications();
        if (Dordevel.SavePrefs.Initialized)
        {
            if (pauseStatus)
            {
                int step = HungarTutorial.GetStep();
                if (step < 13)
                    return;
                NotificationsMethod.SendFuelNotification(Icon);
                NotificationsMethod.SendTechnoNotification(Icon);
            }
        }
    }

    void OnApplicationQuit()
    {
        if (Dordevel.SavePrefs.Initialized)
        {
            NotificationsMethod.CancelNotifications();
            int step = HungarTutorial.GetStep();
            if (step < 13)
                return;
            NotificationsMethod.SendFuelNotification(Icon);
            NotificationsMethod.SendTechnoNotification(Icon);
        }
    }
}
