// Stand-in for the Google Play Games plug-in: sign-in succeeds, and each leaderboard keeps its best score in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        private static readonly PlayGamesPlatform _instance = new PlayGamesPlatform();
        private readonly Dictionary<string, long> _best = new Dictionary<string, long>();
        private readonly LocalUser _localUser = new LocalUser();

        public static PlayGamesPlatform Instance
        {
            get { return _instance; }
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = _instance;
            return _instance;
        }

        /// <summary>
        /// Keeps each board's best only in memory, where Google Play Games submits scores to its
        /// servers.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_localUser.authenticated)
            {
                callback(false);
                return;
            }

            long best;
            _best[board] = _best.TryGetValue(board, out best) ? Math.Max(best, score) : score;
            Debug.Log("leaderboard: " + board + " got score " + score);
            callback(true);
        }

        /// <summary>
        /// Only logs, where the real call opens the leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            long best;
            Debug.Log("leaderboard: showing " + leaderboardId + ", best " + (_best.TryGetValue(leaderboardId, out best) ? best.ToString() : "none"));
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Always signs in at once; the real sign-in can fail.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("play games: signed in");
                callback(true);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);

        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }

    public interface OnStateLoadedListener
    {
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Misc
    {
        public static T CheckNotNull<T>(T value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return value;
        }
    }
}
