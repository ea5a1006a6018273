using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public abstract class SQLCommand
{
    protected string[] columns;
    protected List<string[]> data;

    protected SQLCommand(string command, Action<string[], List<string[]>> onReadOver, bool usePost, float timeoutDelay) { }
    public void Execute() { }
    protected abstract void RequestHandle(UnityWebRequest request);
}
