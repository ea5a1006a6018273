/*
 * Signs the player in through two steps run in sequence: Google Play Games sign-in, then a login
 * query to the game database that yields PlayerID. Authenticate resets a step counter and
 * NextAuthenticateStep advances it. Each step's callback, or a caught exception, calls
 * NextAuthenticateStep again. Once authorized, or after step 2, the stored completion action runs.
 * The Google Play ID is cached encrypted in PlayerPrefs, so a later session can log in with it
 * when Google sign-in fails. All state is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using Dordevel;

public static class GameCenterManager
{
    private static bool autorized;

    /// <summary>
    /// 0 before starting, 1 while Google Play sign-in runs, 2 while the database login runs.
    /// </summary>
    private static int autorizeStep;

    private static Action onInitEnd;

    public static bool Autorized { get { return autorized; } }

    public static string PlayerID
    {
        get
        {
            return dordevelUserID;
        }
    }

    public static string GooglePlayerID
    {
        get
        {
            // Live ID when signed in. Otherwise it is the ID cached by OnGPAuthenticate, recovered
            // by undoing its hex, encryption and serialization steps in reverse order.
            if (Social.localUser.authenticated)
                return Social.localUser.id;
            try
            {
                var key = SavePrefs.SHA1("GooglePlayID");
                if (PlayerPrefs.HasKey(key))
                {
                    var val = PlayerPrefs.GetString(key, string.Empty);
                    if (string.IsNullOrEmpty(val))
                        return string.Empty;
                    return SavePrefs.DeserializeFromBytes<string>(SavePrefs.DecryptByRijndael(SavePrefs.ConvertFromHex(val)));
                }
                return string.Empty;
            }
            catch (Exception)
            {
                // Any failure reading or decoding the cache counts as having no ID.
                return string.Empty;
            }
        }
    }

    static string dordevelUserID = string.Empty;

    #region LEADERBOARD

    public static void Authenticate(Action onInitEnd)
    {
        GameCenterManager.onInitEnd = onInitEnd;
        autorizeStep = 0;
        NextAuthenticateStep();
    }

    private static void NextAuthenticateStep()
    {
        // Ends the chain and runs onInitEnd. It does so at once if already authorized, for example
        // on a second Authenticate call; otherwise it waits until the database step has reported
        // back.
        if (GameCenterManager.Autorized || autorizeStep >= 2)
        {
            if (onInitEnd != null)
                onInitEnd();
            return;
        }
        autorizeStep++;

        switch (autorizeStep)
        {
            case 1:

                InitGooglePlayServices();

                break;
            case 2:

                DordevelAuthenticate();

                break;
            default:
                NextAuthenticateStep();
                break;
        }
    }

    /// <summary>
    /// инициализация гугл плей сервиесов
    /// </summary>
    public static void InitGooglePlayServices()
    {
        try
        {
            PlayGamesClientConfiguration config =
               new PlayGamesClientConfiguration.Builder()
                   .RequestIdToken()
                   .EnableSavedGames()
                   .Build();

            PlayGamesPlatform.InitializeInstance(config);
            // Enable debugging output
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();

            Social.localUser.Authenticate(OnGPAuthenticate);
        }
        catch (Exception e)
        {
            Debug.Log("Exception: GameCenterManager.InitPlayServices fail");
            Debug.Log(e);
            // A failed setup still moves on to the database step, which then logs in with a cached
            // Google ID or by device ID.
            NextAuthenticateStep();
        }
    }

    private static void OnGPAuthenticate(bool authenticate)
    {
        if (authenticate)
        {
            var playerID = Social.localUser.id;
            try
            {
                // Caching failures are ignored; sign-in continues.
                PlayerPrefs.SetString(SavePrefs.SHA1("GooglePlayID"), SavePrefs.ConvertToHex(SavePrefs.EncryptByRijndael(SavePrefs.SerializeToBytes(playerID))));
            }
            catch (Exception)
            {
            }
            Debug.Log("Authenticated in googleplay as: " + playerID);
        }
        NextAuthenticateStep();
    }

    private static string EscapeSql(string value)
    {
        // Doubles single quotes so the value stays inside its quoted literal: it's becomes it''s.
        return value == null ? null : value.Replace("'", "''");
    }

    private static void DordevelAuthenticate()
    {
        var query = new StringBuilder();
        query.Append("select * from Login('");
        // With a Google ID, live or cached, the query is Login('id','device','googleplay').
        // Without one, the first argument is empty and the kind is 'deviceid'.
        if (!string.IsNullOrEmpty(GooglePlayerID))
        {
            query.Append(EscapeSql(GooglePlayerID));
            query.Append("','");
            query.Append(EscapeSql(SystemInfo.deviceUniqueIdentifier));
            query.Append("','");
            query.Append("googleplay");
            query.Append("');");
            DataBaseManager.ExecuteSQLCommand(new SQLCommandGetValues(query.ToString(), OnDordevelAuthenticate));
        }
        else
        {
            query.Append("','");
            query.Append(EscapeSql(SystemInfo.deviceUniqueIdentifier));
            query.Append("','");
            query.Append("deviceid");
            query.Append("');");
            DataBaseManager.ExecuteSQLCommand(new SQLCommandGetValues(query.ToString(), OnDordevelAuthenticate));

        }
    }

    private static void OnDordevelAuthenticate(string[] columns, List<string[]> data)
    {
        // Only a non-empty first cell of the first row counts as an answer. Otherwise PlayerID and
        // Autorized keep their previous values.
        if (columns != null && data != null && data.Count > 0 && data[0].Length > 0 && !string.IsNullOrEmpty(data[0][0]))
        {
            dordevelUserID = data[0][0];

            Debug.Log("Dordevel Authenticated as: " + dordevelUserID);
            // A literal ERROR in that cell is treated as a failed login.
            if (dordevelUserID.Equals("ERROR"))
            {
                dordevelUserID = string.Empty;
                autorized = false;
            }
            else
            {
                autorized = true;
            }
        }
        // The step is 2 here, so this call ends the chain and runs onInitEnd whatever the result.
        NextAuthenticateStep();
    }
    #endregion
}
