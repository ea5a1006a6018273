using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One request to the game server: the command is sent escaped as `req=` with the security prefix, by
/// GET or POST. The subclass reads the answer; the callback then gets columns and rows (nulls when the
/// request failed), and DataBaseManager starts the next queued command.
/// </summary>
public abstract class SQLCommand
{
    protected string[] columns;
    protected List<string[]> data;

    readonly string command;
    readonly Action<string[], List<string[]>> onReadOver;
    readonly bool usePost;
    readonly float timeoutDelay;

    protected SQLCommand(string command, Action<string[], List<string[]>> onReadOver, bool usePost, float timeoutDelay)
    {
        this.command = command;
        this.onReadOver = onReadOver;
        this.usePost = usePost;
        this.timeoutDelay = timeoutDelay;
    }

    public void Execute()
    {
        string shortCommand = command.Length > 80 ? command.Substring(0, 80) + "..." : command;
        try
        {
            string request = DataBaseManager.HttpRequestPrefix + UnityWebRequest.EscapeURL(command) + DataBaseManager.GetSecurityPrefix(command);
            using (var www = usePost ? UnityWebRequest.Post(DataBaseManager.ServerAdress, request) : UnityWebRequest.Get(DataBaseManager.ServerAdress + request))
            {
                www.timeout = Mathf.CeilToInt(timeoutDelay);
                www.SendWebRequest();
                if (www.result == UnityWebRequest.Result.Success)
                {
                    RequestHandle(www);
                    Debug.Log("SQL done: " + shortCommand);
                }
                else
                    Debug.Log("SQL failed (" + www.error + "): " + shortCommand);
            }
        }
        catch (Exception e)
        {
            Debug.Log("SQL failed: " + shortCommand);
            Debug.Log(e);
            columns = null;
            data = null;
        }
        try
        {
            if (onReadOver != null)
                onReadOver(columns, data);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        DataBaseManager.SQLCommandOver(this);
    }

    protected abstract void RequestHandle(UnityWebRequest request);
}
