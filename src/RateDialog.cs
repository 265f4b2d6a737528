/*
 * Rating prompt that logs an analytics event when shown and on each choice. Every button runs the
 * callback, logs the choice and hides the dialog. Yes and Never both set the "neverRating"
 * preference to 1.
 */
using UnityEngine;

public class RateDialog: MonoBehaviour
{
	#region Public properties
	public System.Action callback;
	#endregion
	private void OnEnable ()
	{
		MonoSingleton<AnalyticsManager>.instance.LogEvent ("rating", "rating dialog", "rating", 1);
	}

	#region Event functions

	public void OnYes ()
	{
		if (callback != null) {
			callback ();
		}
		// Android uses rateLink[0], iPhone uses rateLink[1] and macOS uses rateLink[2]. Other
		// platforms open nothing, but they still set neverRating.
		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL (AboutUI.rateLink [0]);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL (AboutUI.rateLink [1]);
		} else if (Application.platform == RuntimePlatform.OSXPlayer) {
			Application.OpenURL (AboutUI.rateLink [2]);
		}
		// Setting neverRating to 1 records that the player has chosen to rate.
		PlayerPrefs.SetInt ("neverRating", 1);

		MonoSingleton<AnalyticsManager>.instance.LogEvent ("rating", "go to rate", "rating", 1);
		gameObject.SetActive (false);
	}

	public void OnNo ()
	{
		if (callback != null) {
			callback ();
		}
		// Declining leaves neverRating unset.
		MonoSingleton<AnalyticsManager>.instance.LogEvent ("rating", "dont rate", "rating", 1);
		gameObject.SetActive (false);
	}

	public void OnNever ()
	{
		if (callback != null) {
			callback ();
		}
		PlayerPrefs.SetInt ("neverRating", 1);
		MonoSingleton<AnalyticsManager>.instance.LogEvent ("rating", "never rate", "rating", 1);
		gameObject.SetActive (false);
	}
	#endregion
}
