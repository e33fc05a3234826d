/*
 * Wraps Google Play Games for leaderboards and achievements. Every call goes through the platform
 * property, which calls Activate when Instance is null, so callers need no separate setup step.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Leaderboards and achievements through Google Play Games, activated on first use.
/// </summary>
public static class PlayGamesScript
{
    private static PlayGamesPlatform platform
    {
        get
        {
            if (PlayGamesPlatform.Instance == null)
                PlayGamesPlatform.Activate();
            return PlayGamesPlatform.Instance;
        }
    }

    public static void ShowAchievementsUI()
    {
        platform.ShowAchievementsUI();
    }

    public static void ShowLeaderboardsUI()
    {
        platform.ShowLeaderboardUI();
    }

    public static void AddScoreToLeaderboard(string leaderboardId, long score)
    {
        // The callback throws away the success flag, so the caller never learns whether the score
        // was reported.
        platform.ReportScore(score, leaderboardId, success => { });
    }

    public static void GetLeaderboardData(string leaderboardId, Action<LeaderboardScoreData> callback)
    {
        platform.LoadScores(leaderboardId, callback);
    }
}
