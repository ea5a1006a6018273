/*
 * Schedules local notifications for fuel refill, technology delivery and the weekly league reset,
 * each as a delay in seconds from now. Every delay passes through GetNextNotification. That method
 * pushes a fire time falling between 21:00 and 09:00 local time forward by whole hours until it
 * leaves that window. The league method schedules up to three reminders, with ids 3, 4 and 5.
 */
using System;
using UnityEngine;
using static Dordevel.Globals;

public static class NotificationsMethod
{
    private static int fuelNotificationId = 1;
    private static int technoNotificationId = 2;
    private static int weekLeagueNotificationId = 3;
    /// <summary>
    /// Never assigned, so the test notification uses id 0.
    /// </summary>
    private static int testNotificationId;

    /*****************************
     *  LocalNotificationManager  *
     *****************************/
    public static void SendTestNotification(Texture2D icon,float time)
    {
        LocalNotification.SendNotification(testNotificationId, (long)time, "Test Notyfication", "Test Notyfication Message", LocalNotification.AndroidSmallIcon.Chest, icon, true, false);
    }

    public static void SendFuelNotification(Texture2D icon) {
        if (PlayerInfo.Get(PlayerInfo.Param.Fuel) < Constants.MAX_FUEL)
        {
            // Seconds until the tank is full; for example, with a maximum of 12 and 9 held, 3 ×
            // FUEL_TIME.
            double refillSeconds = (Constants.MAX_FUEL - PlayerInfo.Get(PlayerInfo.Param.Fuel) ) * Constants.FUEL_TIME;

            DateTime date = DateTime.Now;
            LocalNotification.SendNotification(fuelNotificationId, (long)(refillSeconds + GetNextNotification(date.AddSeconds(refillSeconds))), Localizator.s("FuelNotification"),  Localizator.s("FuelNotification_message"), LocalNotification.AndroidSmallIcon.Tank, icon, true, false); 
        }
    }

    public static void SendTechnoNotification(Texture2D icon) {
        // With no delivery in progress there is nothing to schedule.
        if (StaticData.TechnologyDelivery == null) 
            return;

        // Remaining seconds are the delivery time from the technology table, for this tank's class
        // and the technology's current level, minus the seconds elapsed since the start. The start
        // is stored as ticks in TechnologyDelivery.Value and measured on the synchronized clock.
        double timeNotification = TechnologiesList.Instance
                    .Technologies[StaticData.TechnologyDelivery.Key]
                    .TankClass[TankParamsList.Instant.TankParams[StaticData.TechnologyDelivery.SecondValue].Class]
                    .Levels[(int)StaticData.Technologies[StaticData.TechnologyDelivery.SecondValue][StaticData.TechnologyDelivery.Key]].DeliverySeconds -
                    (SynchronizedTime.Time - new DateTime(StaticData.TechnologyDelivery.Value)).TotalSeconds;

        DateTime date = DateTime.Now;
        LocalNotification.SendNotification(technoNotificationId, (long) (timeNotification + GetNextNotification(date.AddSeconds(timeNotification))), Localizator.s("TechnologyDeliveryNotification"), Localizator.s("TechnologyDeliveryNotification_message"),LocalNotification.AndroidSmallIcon.Chest,icon ,true,false);
        
    }

    public static void SendWeekLeagueNotification(Texture2D icon) {
        DateTime nextReset = LeaderboardWindow.NextWeekLeagueReset();
        DateTime currentTime = SynchronizedTime.Time;
        DateTime current = DateTime.Now;
        // Seconds to the reset are measured on the synchronized clock, while the night check below
        // uses the local clock.
        double delta = (nextReset - currentTime).TotalSeconds;
        // Reminders fall 48, 24 and 8 hours before the reset; with 30 hours left, the 48-hour one
        // is skipped and the others fire in 6 and 22 hours.
        int[] times = new int[] {2*24*3600, 24*3600, 8 * 3600 };

        for (int i = 0; i < times.Length; i++)
        {
            if (times[i] > delta)
                continue;
	        
            double reminderDelay = delta-times[i];

            long shiftedDelay = (long)(reminderDelay + GetNextNotification(current.AddSeconds(reminderDelay)));

            // A reminder that the night shift pushes past the reset is dropped.
            if(shiftedDelay <= delta)
                LocalNotification.SendNotification(weekLeagueNotificationId + i, shiftedDelay, Localizator.s("WeekLeagueNotification_" + i), Localizator.s("WeekLeagueNotification_" + i + "_message"),
                    LocalNotification.AndroidSmallIcon.Tank, icon,true,false);
        }
    }

    public static bool IsDarkTime(DateTime current, TimeSpan time) {
        int hour = (current + time).Hour;
        return hour >= 21 || hour < 9;
    }

    /// <summary>
    /// Starts at one hour, so it never returns 0; at 10:00 it returns 3600.
    /// </summary>
    public static long GetSecondNextNotification(DateTime current)
    {
        for (int i = 1; i <= 24; i++)
        {
            if (!IsDarkTime(current, new TimeSpan(i, 0, 0)))
            {
                return i * 3600;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the seconds needed to leave the night window, and 0 if the time is already daytime.
    /// At 22:30 it returns 11 × 3600 = 39600, moving the time to 09:30.
    /// </summary>
    public static long GetNextNotification(DateTime current) {
        for(int i=0; i<=24; i++){
            if (!IsDarkTime(current, new TimeSpan(i, 0, 0))) {
                return i * 3600;
            }
        }
        return 0;
    }

    public static void CancelNotifications() {
        LocalNotification.CancelAllNotifications();
    }

    public static void ClearNotifications() {
        LocalNotification.ClearAllNotifications();
    }
}
