/*
 * Static session gate for event logging: StartSession sets a flag once. The logging and end calls
 * check that flag first and return at once when no session has started.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Flurry
{
    private const string FlurryKey = "YOUR_FLURRY_API_KEY";
    private static bool _isInitialized;
    
    public static void StartSession()
    {
        if (_isInitialized)
        {
            return;
        }
        _isInitialized = true;
    }

    public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
    {
        if (!_isInitialized)
        {
            return;
        }
    }

    public static void LogEvent(string eventName)
    {
        if (!_isInitialized)
        {
            return;
        }
    }

    public static void EndSession()
    {
        if (!_isInitialized)
        {
            return;
        }
    }
}
