// Stand-in for Google Play Games (GooglePlayGames): a leaderboard service that is not rebuilt; reported scores are kept in memory for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly List<Score> scores = new List<Score>();

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public static PlayGamesPlatform Activate() { return Instance; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            scores.Add(new Score(score, board));
            // Reports success at once, while the real platform answers only after the server does.
            callback?.Invoke(true);
        }

        public void LoadScores(string leaderboardId, Action<LeaderboardScoreData> callback)
        {
            IScore[] board = Board(leaderboardId);
            callback?.Invoke(new LeaderboardScoreData(true, (ulong)board.Length, board));
        }

        public void ShowLeaderboardUI()
        {
            // Prints the in-memory boards to the console, while the real platform opens Google's
            // leaderboard screen.
            foreach (var id in scores.Select(s => s.leaderboardID).Distinct())
                Console.Out.WriteLine("Leaderboard " + id + ": " + string.Join(", ", Board(id).Select(s => s.value)));
            if (scores.Count == 0) Console.Out.WriteLine("Leaderboard: no scores");
        }

        public void ShowAchievementsUI()
        {
            Console.Out.WriteLine("Achievements: none");
        }

        // Highest first.
        private IScore[] Board(string id)
        {
            return scores.Where(s => s.leaderboardID == id).OrderByDescending(s => s.value).ToArray<IScore>();
        }

        private class Score : IScore
        {
            public Score(long value, string leaderboardID) { this.value = value; this.leaderboardID = leaderboardID; }
            public long value { get; }
            public string leaderboardID { get; }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class LeaderboardScoreData
    {
        internal LeaderboardScoreData(bool valid, ulong approximateCount, IScore[] scores)
        {
            Valid = valid; ApproximateCount = approximateCount; Scores = scores;
        }
        public bool Valid { get; }
        public ulong ApproximateCount { get; }
        public IScore[] Scores { get; }
    }
}
