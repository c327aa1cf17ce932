// Stand-in for the Google Analytics plug-in: it logs each event instead of sending it.
using UnityEngine;

public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("analytics: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
