/*
 * Init only sets a once-only flag; nothing else is loaded.
 */
using UnityEngine;

public static class ParamsData
{
    private static bool _loaded = false;

    public static void Init()
    {
        if (_loaded)
        {
            return;
        }
        _loaded = true;
    }
}
