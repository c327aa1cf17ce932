/*
 * Wraps Google Play Games sign-in and one leaderboard. Awake activates the platform and signs in;
 * ShowLeaderboard retries sign-in when signed out and opens the leaderboard only on success, while
 * PostRecord does nothing when signed out. Failures are logged only in debug builds.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class SocialManager : Singleton<SocialManager>
{

	[SerializeField]
	private string _leaderBoardId;

	private ILeaderboard _leaderboard;

	public bool Authenticated
	{
		get
		{
			return Social.localUser.authenticated;
		}
	}

	private void Awake()
	{
		Authenticate();
	}
	public void Authenticate(System.Action<bool> callback = null)
	{
		PlayGamesPlatform.DebugLogEnabled = Debug.isDebugBuild;
		// Activate makes Play Games the Social platform, so it must precede
		// Social.localUser.Authenticate.
		PlayGamesPlatform.Activate();
		
		Social.localUser.Authenticate((value) =>
		{
			if (!value)
			{
				if (Debug.isDebugBuild)
					Debug.LogError("Failed to authenticate in social service");
			}
			
			if (callback != null)
					callback(value);
		});
	}

	public void ShowLeaderboard()
	{
		Action<bool> show = auth => {
			if (!auth)
				return;
			
			PlayGamesPlatform.Instance.ShowLeaderboardUI(_leaderBoardId);
		};
		
		if (!Authenticated)
			Authenticate(show);
		else
			show(true);

	}

	public void PostRecord(int score)
	{
		if (!Authenticated)
			return;

		Social.ReportScore(score, _leaderBoardId, success => {
			if (!success)
			{
				if (Debug.isDebugBuild)
					Debug.LogError("Failed to post score");
			}
		});
		
	}
}
