// Stand-in for the Google Analytics plug-in (analytics service), written for this project: it prints
// each call as an "analytics:" line instead of sending it.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession() { print("analytics: session start"); }

    public void StopSession() { print("analytics: session stop"); }

    public void LogScreen(string title) { print("analytics: screen " + title); }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        print("analytics: event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
