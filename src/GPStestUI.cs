/*
 * Exposes this scene instance through a static property and forwards button presses to
 * PlayGamesScript to show achievements or leaderboards, or to post the number shown in pointsTxt.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
public class GPStestUI : MonoBehaviour
{
    public static GPStestUI Instance { get; private set; }

    public Text pointsTxt;
    void Start()
    {
        Instance = this;
    }

    public void Increment()
    {
    }

    public void Unlock()
    {
    }
    public void ShowAchievements()
    {
        PlayGamesScript.ShowAchievementsUI();
    }
    public void ShowLeaderboards()
    {
        PlayGamesScript.ShowLeaderboardsUI();
    }

    public void SendScoresToleaderboard()
    {
        // Convert.ToInt64 throws if pointsTxt holds anything but a whole number.
        PlayGamesScript.AddScoreToLeaderboard("YOUR_LEADERBOARD_ID", Convert.ToInt64(pointsTxt.text));
    }
}
