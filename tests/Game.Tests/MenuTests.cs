// The map, results, settings, shop and cut scenes, driven through the player's scene code and commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test method and disposes it when the test ends, so the
/// exception check in Dispose runs after every test in this class, even one whose own asserts all
/// passed.
/// </summary>
public class MenuTests : IDisposable
{
    // The engine logs and swallows exceptions of game code; none may happen in these jobs.
    public void Dispose() => Assert.Empty(EngineHost.Exceptions);

    /// <summary>
    /// Session points this process-wide singleton at its own temp folder and clears its data on
    /// each boot, so every read here sees the save of the session started last.
    /// </summary>
    static GameProgress Progress => GameProgress.Instance;
    /// <summary>
    /// As these tests use the build index, 0 is the intro, 1 the map, 5 the results, 7 the final
    /// cut scene and 11 the shop.
    /// </summary>
    static int ActiveScene => SceneManager.GetActiveScene().buildIndex;

    // Changes the loaded progress and saves it (from a menu scene: LastFinishedLevel is kept).
    static void Save(Action<GameProgress.MainData> change)
    {
        // The data object already in memory is edited, so a scene must have loaded the save first;
        // a Session starts with Data set to null.
        change(Progress.Data);
        // The change reaches the screen only when a scene reads the save again, which is why
        // callers follow it with "scene 1" or "scene 5".
        Progress.Save(false);
    }

    /// <summary>
    /// A path counts as shown when PlayerCommands.Find resolves it; the dialog checks below depend
    /// on Find giving null once a dialog is closed or removed.
    /// </summary>
    static bool Shown(string path) => PlayerCommands.Find(path) != null;

    /// <summary>
    /// The count comes from the data in memory; tests that must prove the value was written call
    /// Progress.Load before asking.
    /// </summary>
    static int Stock(GameProgress.PremiumActionsListing action) => Progress.Data.PremiumActions.GetActionAmount(action);

    [Fact]
    public void MapShowsLevelsFromTheSaveAndALockedSlotDoesNothing()
    {
        Session session = new Session("1");
        string shown = session.Run("show");
        // A fresh data folder has no save, so this file can only come from the map scene writing
        // one on start.
        Assert.True(File.Exists(Progress.SaveFilePath));
        Assert.Contains("Level1 [button]", shown);
        Assert.Contains("Level2 [button, not interactable]", shown);
        Assert.True(Shown("Map/Arrow"));
        // A click on a button that is not interactable is reported in the output and leaves the
        // map as the active scene.
        Assert.Contains("button Level2 is not clickable", session.Run("click Level2", "wait 1"));
        Assert.Equal(1, ActiveScene);

        // Finishing educational level 1 with 2 stars opens Level2 and gives the level's line the
        // sprite ending in S2.
        Save(data => { data.Cookies = 42; data.SetLevelData(GameLevels.EducationalLevel1, 2, false, -2); });
        // Reloading the map makes it read the edited save.
        shown = session.Run("scene 1", "show");
        Assert.Contains("Cookies = 42", shown);
        Assert.Contains("Level2 [button]", shown);
        Assert.Equal("SpriteRescue1", PlayerCommands.Find("Map/Rescue").GetComponent<Image>().sprite.name);
        Assert.Equal("GM_levelLine_L1S2", PlayerCommands.Find("Level1/Image").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void MapScrollsOneScreenEachHalfSecondPerCompletedLevel12And13()
    {
        // The callback writes a save with Level6 and Level8 finished before the map starts.
        Session session = new Session("1", null, data =>
        {
            data.SetLevelData(GameLevels.Level6, 1, false, -2);
            data.SetLevelData(GameLevels.Level8, 1, false, -2);
        });
        // The map is looked up on every call, because the last check runs after a new session has
        // replaced the scene.
        Func<int> screen = () => PlayerCommands.Find("Map").GetComponent<ScrollSnap>().CurrentScreen;
        // Traced: at 0.7 s the map is on screen 1, at 1.2 s on screen 2 and at 2.2 s still on 2,
        // so it takes one step per finished level and then stops; a new session with no finished
        // levels stays on screen 0.
        session.Run("wait 0.7");
        Assert.Equal(1, screen());
        session.Run("wait 0.5");
        Assert.Equal(2, screen());
        session.Run("wait 1");
        Assert.Equal(2, screen());
        new Session("1").Run("wait 2");
        Assert.Equal(0, screen());
    }

    [Fact]
    public void AnOpenSlotStartsItsLevel()
    {
        Session session = new Session("1");
        // After its transition, clicking an open slot loads that level's scene and clears the
        // new-game flag.
        session.Run("click Level1", "wait 1");
        Assert.Equal((int)GameLevels.EducationalLevel1, ActiveScene);
        Assert.False(Progress.Data.NewGame);
    }

    [Fact]
    public void ResultsShowThePlaqueThenRetryOrGoBackToTheMap()
    {
        Session session = new Session("1");
        string[] plaques = { "Fail", "Bronze", "Silver", "Gold" };
        // Each pass saves Level4 with 0 to 3 stars, reloads the results and expects only the
        // matching plaque: with 2 stars, for instance, Silver shows and Fail, Bronze and Gold stay
        // hidden.
        for (int stars = 0; stars < 4; stars++)
        {
            Save(data =>
            {
                // The results screen takes the level from LastFinishedLevel, so Retry below
                // reloads Level4.
                data.LastFinishedLevel = GameLevels.Level4;
                data.SetLevelData(GameLevels.Level4, stars, true, -2);
            });
            session.Run("scene 5");
            foreach (string plaque in plaques)
                Assert.Equal(plaque == plaques[stars], Shown("Results/" + plaque));
        }
        session.Run("click Retry", "wait 1");
        Assert.Equal((int)GameLevels.Level4, ActiveScene);
        // Going back to the results from the level and clicking Map returns to scene 1.
        session.Run("scene 5", "click Map", "wait 1");
        Assert.Equal(1, ActiveScene);
    }

    [Fact]
    public void SettingsAreKeptAcrossARestartOfThePlayer()
    {
        Session session = new Session("1");
        // One click each turns music and effects off; German is picked in the same dialog.
        session.Run("click SettingsButton", "click MusicButton", "click SFXButton", "click German");
        // A new session on the same data folder stands for a restart, so PlayerPrefs and the save
        // carry over.
        session = new Session("1", session.DataDir);
        // German has no texts of its own: they fall back to English.
        Assert.Contains("MusicButton/Text = Music", session.Run("click SettingsButton", "show"));
        // The default of 1 makes a missing key fail the assert, so a 0 can only come from the
        // stored setting.
        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 1));
        Assert.Equal(0f, PlayerPrefs.GetFloat("SFXVolume", 1));
        Assert.Equal("German", PlayerPrefs.GetString("language"));
        // The menu's audio source takes the stored music volume on start, and the muted button is
        // drawn gray.
        Assert.Equal(0f, GameObject.FindGameObjectWithTag("MenuAudio").GetComponent<AudioSource>().volume);
        Assert.Equal(Color.gray, PlayerCommands.Find("MusicButton").GetComponent<Image>().color);
    }

    [Fact]
    public void RestartingTheGameDeletesTheSaveAndStartsWithTheIntro()
    {
        Session session = new Session("1");
        // Confirming removes the save file and, after the transition, opens the intro.
        session.Run("click SettingsButton", "click RestartButton", "click RestartYes", "wait 1");
        Assert.False(File.Exists(Progress.SaveFilePath));
        Assert.Equal(0, ActiveScene);
    }

    [Fact]
    public void SuperLevelWarningShowsTheArrowOnOk()
    {
        Session session = new Session("1");
        // Only the label is checked, not its text.
        Assert.Contains("SuperLevelMessage/message = ", session.Run("click SuperLevelInfo", "show"));
        session.Run("click OkBtn");
        Assert.False(Shown("SuperLevelMessage"));
        Assert.True(Shown("SuperLevelArrow"));
    }

    [Fact]
    public void RewardedAdDialogGivesNoCookiesWithoutAnAd()
    {
        Session session = new Session("1");
        // Yes is offered, but with no ad served no reward dialog follows and the cookie count
        // stays 0.
        Assert.Contains("ShowAdsYes [button]", session.Run("click WatchAdButton", "show"));
        session.Run("click ShowAdsYes", "wait 1");
        Assert.Equal(0, Progress.Data.Cookies);
        Assert.False(Shown("GetRewardDialog"));
        Assert.False(Shown("ShowAdsDialog"));
    }

    [Fact]
    public void ShopSellsPremiumActionsForCookiesTooFewBuysNothingAndResetBuysZeroesThem()
    {
        Session session = new Session("1");
        // The cookies are set after the map has loaded the save, so the shop opens with 100.
        Save(data => data.Cookies = 100);
        // BuyKick costs 5 cookies (100 to 95); BuyAll5 buys nothing, since Thunder stays 0.
        session.Run("click ShopButton", "click BuyKick", "click BuyAll5", "wait 1");
        Assert.Equal(11, ActiveScene);
        // Loading the file back shows the purchase was saved, not just held in memory.
        Assert.True(Progress.Load(false));
        Assert.Equal(95, Progress.Data.Cookies);
        Assert.Equal(1, Stock(GameProgress.PremiumActionsListing.Kick));
        Assert.Equal(0, Stock(GameProgress.PremiumActionsListing.Thunder));
        Assert.Contains("kickCountText = 1", session.Run("show"));

        // Set to 1 so the reset can be seen clearing it.
        PlayerPrefs.SetInt("NoAds", 1);
        // ResetBuys zeroes the cookies and the NoAds flag, and after Exit the map shows the same
        // 0.
        Assert.Contains("cookiesCountText = 0", session.Run("click ResetBuys", "show"));
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.Contains("Map/Cookies = 0", session.Run("click Exit", "show"));
    }

    [Fact]
    public void RealMoneyButtonsAreAnsweredUnpaid()
    {
        Session session = new Session("1");
        // With ApprovePurchases off, each real-money button ends in OnPurchaseFailed: no cookies,
        // no NoAds flag, and the no-ads page stays on offer.
        string output = session.Run("click ShopButton", "click BuyCookies500", "click BuyNoAds", "wait 1");
        Assert.Contains("OnPurchaseFailed", output);
        Assert.Equal(0, Progress.Data.Cookies);
        Assert.NotEqual(1, PlayerPrefs.GetInt("NoAds"));
        Assert.True(Shown("Page_00_NoAds"));
    }

    [Fact]
    public void ApprovedPurchaseAddsTheCookiesAndSavesThem()
    {
        Session session = new Session("1");
        session.Run("click ShopButton");
        // The flag is static and all tests share one process, so the finally block turns it off
        // again whatever the click does.
        UnityPurchasing.ApprovePurchases = true;
        try
        {
            session.Run("click BuyCookies100", "wait 1");
        }
        finally
        {
            UnityPurchasing.ApprovePurchases = false;
        }
        // The 100 cookies of BuyCookies100 must be in the file as well as on the shop's counter.
        Assert.True(Progress.Load(false));
        Assert.Equal(100, Progress.Data.Cookies);
        Assert.Contains("cookiesCountText = 100", session.Run("show"));
    }

    [Fact]
    public void LeavingTheShopReturnsToTheMapOrToThePausedLevel()
    {
        Session session = new Session("1");
        // Opened from the map, Exit leads back to scene 1.
        session.Run("click ShopButton", "click Exit");
        Assert.Equal(1, ActiveScene);

        Save(data => data.Cookies = 10);
        // Opened from a level, the shop loads on top of it: time is paused with timeScale 0, two
        // scenes are loaded, and BuyKick takes 5 of the 10 cookies.
        session.Run("click Level1", "wait 1", "click ShopButton", "click BuyKick");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(2, SceneManager.sceneCount);
        // Exit unloads the shop, resumes time and leaves the 5 remaining cookies with the level's
        // GameLoop.
        session.Run("click EncycloShop/Exit");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.Equal(5, GameLoop.Instance.Cookies);
        Assert.Equal((int)GameLevels.EducationalLevel1, ActiveScene);
    }

    [Fact]
    public void IntroSavesANewGameAndOpensTheMap()
    {
        // Scene 0 is the intro; its first line shows after a second while the backdrop
        // SceneObject10 is still hidden.
        Session session = new Session("0");
        Assert.Contains("SceneObject0/Text = ", session.Run("wait 1", "show"));
        Assert.False(Shown("SceneObject10"));
        // The fifth scene's lines play over its backdrop.
        Assert.Contains("SceneObject11/Text = ", session.Run("wait 34", "show"));
        Assert.True(Shown("SceneObject10"));
        // End skips the rest, writes a new game with the name Architect and one Thunder, and opens
        // the map.
        session.Run("click End");
        Assert.Equal(1, ActiveScene);
        Assert.True(Progress.Load(false));
        Assert.Equal("Architect", Progress.Data.PlayerName);
        Assert.Equal(1, Stock(GameProgress.PremiumActionsListing.Thunder));
    }

    [Fact]
    public void CharacterChoiceStoresTheCharacterAndTheName()
    {
        // Scene 6 is the character choice; Play stores both choices and opens the map, and the
        // results scene later shows the typed name.
        Session session = new Session("6");
        session.Run("click Eugene", "type PlayerName Pingu", "click Play");
        Assert.Equal(1, ActiveScene);
        Assert.Equal("Pingu", Progress.Data.PlayerName);
        Assert.Equal(Characters.Eugene, Progress.Data.PlayerCharacter);
        Assert.Contains("PlayerName = Pingu", session.Run("scene 5", "show"));
    }

    [Fact]
    public void ContinueSlotPlaysTheFinalCutSceneThenTheMap()
    {
        Session session = new Session("1");
        // With Level8 finished, the map offers a Continue slot labelled "..."; it leads to scene
        // 7, and Next there returns to the map.
        Save(data => data.SetLevelData(GameLevels.Level8, 1, false, -2));
        Assert.Contains("Continue/Text = ...", session.Run("scene 1", "show"));
        session.Run("click Continue", "wait 1");
        Assert.Equal(7, ActiveScene);
        Assert.Contains("ToBeContinued = ", session.Run("show"));
        session.Run("click Next", "wait 1");
        Assert.Equal(1, ActiveScene);
    }
}
