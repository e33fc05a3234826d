/*
 * Results screen that shows the super level's bonus points through a child Counter and offers
 * Google Play Games leaderboard actions, plus restart and quit buttons that forward to GameLoop.
 * Start reads BonusPoints once, so that value is both displayed and submitted.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;

public class SLResultsScreen : MonoBehaviour
{
    Counter scoreCounter;
    int highScore;

    public Text temptext;

    void Start()
    {
        scoreCounter = GetComponentInChildren<Counter>();
        highScore = SuperLevelController.Instance.BonusPoints;
        // The Counter moves toward this target on its own; the screen only sets it.
        scoreCounter.Target = highScore;
    }

    void Update()
    {

    }

    public void ShowLeaderboards() {
        print("ShowLeaderboards");
        PlayGamesScript.ShowLeaderboardsUI();
    }

    public void ShowCustomLeaderboard() {

        print("Show Custom Leaderboard");
        // The callback writes the data's validity, approximate entry count and number of fetched
        // scores into temptext.
        PlayGamesScript.GetLeaderboardData("LEADERBOARD_ID_PLACEHOLDER",
            (LeaderboardScoreData data) => {
                string textToDisplay = "Leaderboard data valid: " + data.Valid;
                textToDisplay += "\n approx:" + data.ApproximateCount + " have " + data.Scores.Length;
                temptext.text = textToDisplay;
            });


    }

    System.Action<LeaderboardScoreData> DrawLeaderboard() {

        return null;

    }

    /// <summary>
    /// Sends the value captured in Start, so it is 0 if called before Start has run.
    /// </summary>
    public void SendScoresToLeaderboard()
    {
        print("SendScoresToLeaderboard");
        PlayGamesScript.AddScoreToLeaderboard("LEADERBOARD_ID_PLACEHOLDER", highScore);
    }

    public void Restart()
    {
        GameLoop.Instance.Restart();
    }

    public void Quit()
    {
        GameLoop.Instance.Quit();
    }
}
