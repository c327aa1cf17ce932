/*
 * Logs a rate-us analytics event and opens the app rating page on click.
 */
using Soomla.Profile;
using UnityEngine;

public class Rate : MonoBehaviour {

	public void Click()
	{
		GoogleAnalyticsV4.instance.LogEvent("UI", "Rate us", string.Empty, 0);
		SoomlaProfile.OpenAppRatingPage();
	}
}
