/*
 * Lazily builds a single tracker holding a list of labelled time strings, seeded on construction
 * with an approximate app start time. The private Instance property creates it on first read and
 * then records an initialization entry through AddTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugTimingTracker
{
    private static DebugTimingTracker _instance = null;
    private List<KeyValuePair<string, string>> m_timeEntries = null;
    private DebugTimingTracker()
    {
        m_timeEntries = new List<KeyValuePair<string, string>>();

        // calculate an approximate start time of the app
        DateTime startTime = DateTime.UtcNow;
        // Time.time is seconds since startup, so subtracting it from the current UTC time gives
        // roughly when the app started. The milliseconds are appended as three digits, for example
        // ':007'.
        startTime = startTime.AddSeconds(-Time.time);

        m_timeEntries.Add(new KeyValuePair<string, string>("App Start Time", startTime.ToString() + ":" + startTime.Millisecond.ToString("D3")));
    }

    static private DebugTimingTracker Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DebugTimingTracker();
                AddTime("Timing Tracker Initialized");
            }
            return _instance;
        }
    }

    static public void AddTime(string key)
    {
    }

    static public void LogEntries()
    {
    }
}
