/*
 * Two SQLCommand variants that differ only in how the HTTP reply is handled: SQLCommandGetValues
 * reads the body as a table whose first line holds tab-separated column names and whose later
 * lines are tab-separated rows, while SQLCommandSendOnly ignores the body. Both default to GET and
 * a 2-second timeout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SQLCommandGetValues : SQLCommand
{
    public SQLCommandGetValues(string command, Action<string[], List<string[]>> onReadOver = null,
        bool usePost = false, float timeoutDelay = 2) : base(command, onReadOver, usePost, timeoutDelay)
    {}

    protected override void RequestHandle(UnityWebRequest request)
    {
        String[] table = request.downloadHandler.text.Split('\n');
        if (table.Length < 1 || string.IsNullOrEmpty(table[0]))
        {
            Debug.Log("SQL ERROR: data is empty");
            return;
        }

        columns = table[0].Split('\t');
        if (table.Length > 1)
        {
            data = new List<string[]>(table.Length - 1);
            for (int i = 1; i < table.Length; i++)
            {
                // Blank lines, such as one after a trailing newline, are skipped, so data can hold
                // fewer rows than the body has lines.
                if (string.IsNullOrEmpty(table[i]))
                    continue;
                data.Add(table[i].Split('\t'));
            }
        }
    }
}

public class SQLCommandSendOnly : SQLCommand
{
    public SQLCommandSendOnly(string command, Action<string[], List<string[]>> onReadOver = null,
        bool usePost = false, float timeoutDelay = 2) : base(command, onReadOver, usePost, timeoutDelay)
    {}

    protected override void RequestHandle(UnityWebRequest request)
    {
    }
}
