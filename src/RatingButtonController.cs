/*
 * Logs an analytics event and asks SocialManager to show the leaderboard, signing in first if
 * needed.
 */
using UnityEngine;

public class RatingButtonController : MonoBehaviour {

	public void OnClick()
	{
		GoogleAnalyticsV4.instance.LogEvent("UI", "Show leaderboard", string.Empty, 0);
		Singleton<SocialManager>.Instance.ShowLeaderboard();
	}

}
