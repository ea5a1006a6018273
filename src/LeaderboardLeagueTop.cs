/*
 * Show fills the icon and texts from LeagueList and Localizator, stores the reset time, and draws
 * the timer at once. Update then redraws the countdown every frame against SynchronizedTime.Time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Head of the week league: the league, its description and the countdown to the reset.</summary>
public class LeaderboardLeagueTop : MonoBehaviour
{
    public Image Icon;
    public Text Name;
    public Text Description;
    public Text Timer;

    private DateTime resetTime;

    public void Show(int league, DateTime resetTime, string text)
    {
        this.resetTime = resetTime;
        LeagueInfo info = LeagueList.GetLeague(league);
        Icon.sprite = info.Icon;
        Name.text = Localizator.s(info.Name);
        Description.text = Localizator.s(text);
        gameObject.SetActive(true);
        Update();
    }

    void Update()
    {
        TimeSpan left = resetTime - SynchronizedTime.Time;
        // Once the reset time has passed, the timer stays at 00:00:00 instead of going negative.
        if (left < TimeSpan.Zero)
            left = TimeSpan.Zero;
        string time = left.Hours.ToString("00") + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
        // The day count is added only when at least one full day is left. For example, 1 day, 2 h,
        // 3 min and 4 s reads "1 day 02:03:04", with "day" or "days" localized.
        if (left.Days > 0)
            time = left.Days + " " + Localizator.s(left.Days == 1 ? "day" : "days") + " " + time;
        Timer.text = time;
    }
}
