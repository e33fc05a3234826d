// Stand-in for Unity's social API score (UnityEngine.SocialPlatforms.IScore), as leaderboard data returns it.
namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        long value { get; }
        string leaderboardID { get; }
    }
}
