/*
 * Thin wrapper over a GoogleAnalyticsV4 component. It ties the analytics session to this object's
 * lifetime, opening it in Start and closing it in OnDestroy, and forwards screen and event logs.
 */
using UnityEngine;

public class AnalyticsManager : MonoSingleton<AnalyticsManager> {

	public GoogleAnalyticsV4 googleAnalytics;

	// Use this for initialization
	void Start () {
		googleAnalytics.StartSession();
	}
		
	void OnDestroy()
	{
		googleAnalytics.StopSession();
	}

	public void LogScreen(string screenName)
	{
		googleAnalytics.LogScreen (screenName);
	}

	public void LogEvent(string category , string action , string label, long val)
	{
		googleAnalytics.LogEvent (category, action, label, val);
	}

}
