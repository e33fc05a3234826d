// The common level scene's jobs, played through the player's scene code and commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Plays the common level scene end to end through a Session. Start boots a scene over an edited
/// save, and Level also registers scene 2 with a LevelScene built from an edited GameBalance before
/// loading it. Each test sends text commands (wait, click, tap, drag, show, scene) through
/// Session.Run, then checks GameLoop.Instance, the GameProgress save or the text that show returns.
/// Some tests set fields directly to reach a case faster. Unit and Ui find objects by sprite-name
/// prefix or by path.
/// </summary>
static class LevelPlay
{
    /// <summary>Boots scene on a fresh data folder holding a save, as after a start from the map.</summary>
    public static Session Start(string scene, Action<GameProgress.MainData> save = null)
    {
        return new Session(scene, null, save ?? (data => { }));
    }

    /// <summary>Scene 2 as the bare common level scene (no tutorial) with the given balance.</summary>
    public static Session Level(Action<GameBalance> balance = null, Action<GameProgress.MainData> save = null)
    {
        Session session = Start("2", save);
        // The scene is registered before the "scene 2" command, so loading build index 2 runs
        // LevelScene.Build with this balance.
        EngineHost.RegisterScene(2, "EducationalLevel1", () => LevelScene.Build(balance));
        session.Run("scene 2");
        return session;
    }

    /// <summary>
    /// First throws InvalidOperationException when no unit's sprite name starts with the prefix, so
    /// the test stops right there.
    /// </summary>
    public static Employee Unit(string prefix) => GameLoop.Instance.Units.First(u => u.SpriteHandler.Name.StartsWith(prefix));

    public static T Ui<T>(string path) where T : Component => PlayerCommands.Find(path).GetComponent<T>();
}

public class LevelTests
{
    static GameLoop Loop => GameLoop.Instance;

    [Fact]
    public void LevelRunsAndHeaderShowsStockAndTime()
    {
        // One cook with 100 fish and no food: after 40 seconds the fish must all be gone and some
        // food made.
        Session s = LevelPlay.Level(b => { b.Cooks = 1; b.CanCarry = 100; b.Fish = 100; b.Food = 0; });
        string shown = s.Run("wait 40", "show");
        Assert.True(Loop.Storage.Food > 0);
        Assert.Equal(0, Loop.Storage.Fish);
        // The header shows the stock in hundreds, so the expected text is built from the live Food
        // value divided by 100.
        Assert.Contains("Header/ResourcesData/FoodText = " + Loop.Storage.Food / 100, shown);
        // Contains matches a prefix, so any timer text starting with 19:2 passes.
        Assert.Contains("Header/TimeLeftText = 19:2", shown);
        // HeaderBtn toggles the resource line: after one click neither the food nor the castle
        // text is shown, and after a second click the food text is back.
        shown = s.Run("click HeaderBtn", "wait 2", "show");
        Assert.DoesNotContain("FoodText", shown);
        Assert.DoesNotContain("CastleText", shown);
        Assert.Contains("Header/ResourcesData/FoodText = " + Loop.Storage.Food / 100, s.Run("click HeaderBtn", "show"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TapSelectsAWorkerAndRetrainingSendsItToTheNewSite()
    {
        Session s = LevelPlay.Level(b => b.Cooks = 1);
        Employee cook = LevelPlay.Unit("Cook_");
        s.Run("wait 1", "tap " + cook.SpriteHandler.Name);
        Assert.Same(cook, Loop.SelectedEmployee);
        s.Run("click SwitchMode", "click FisherButton", "wait 20");
        Employee fisher = LevelPlay.Unit("Fisher_");
        // Retraining replaces the object: the only unit left is a new Fisher, the cook is gone,
        // and the selection has moved to it.
        Assert.Equal(new[] { fisher }, Loop.Units);
        Assert.Same(fisher, Loop.SelectedEmployee);
        Assert.True(fisher.SpriteHandler.CurrentlyAt(LogicalDestinations.FishersCabin));
    }

    [Fact]
    public void RefusedRetrainLeavesTheWorkerAsItWas()
    {
        Session s = LevelPlay.Level(b => { b.Cooks = 1; b.Fishers = 1; b.MaxPerType = 1; });
        Employee cook = LevelPlay.Unit("Cook_");
        s.Run("wait 1", "tap " + cook.SpriteHandler.Name, "click SwitchMode");
        // Same type and a full type: the panel refuses the buttons, and so does the rule itself.
        Assert.Contains("not clickable", s.Run("click CookButton", "click FisherButton"));
        Loop.UpgradeSystem.ReeducateUnit(cook, typeof(Cook));
        Loop.UpgradeSystem.ReeducateUnit(cook, typeof(Fisher));
        // Full fury: the vendor button is open, the retrain is not.
        cook.Fury = cook.MaxFury;
        s.Run("click VendorButton");
        Assert.Contains(cook, Loop.Units);
        Assert.Equal(2, Loop.Units.Count);
        Assert.Equal((1, 1, 0), (Loop.totalCooks, Loop.totalFishers, Loop.totalVendors));
    }

    [Fact]
    public void FreeActionsCostStockAndWaitForTheirCooldowns()
    {
        Session s = LevelPlay.Level(b => { b.Cooks = 1; b.Food = 300; b.Cash = 300; b.Fish = 0; });
        Employee cook = LevelPlay.Unit("Cook_");
        s.Run("tap " + cook.SpriteHandler.Name);
        cook.WillPower = 12;
        s.Run("click FeedBtn", "click YellBtn");
        // Feed takes 100 food, 300 to 200; after both clicks the will power of 12 reads 60 and
        // fury is 2.
        Assert.Equal((200, 60, 2), (Loop.Storage.Food, cook.WillPower, cook.Fury));
        s.Run("click PayBtn");
        // Pay takes 100 cash, 300 to 200, and clears the fury of 2.
        Assert.Equal((200, 0), (Loop.Storage.Cash, cook.Fury));
        cook.Fury = 4;
        s.Run("click CandyBtn", "click CoffeeBtn", "click KissBtn");
        // Candy, coffee and kiss together bring a fury of 4 down to 0 and start all three
        // cooldowns.
        Assert.Equal(0, cook.Fury);
        Assert.Equal((false, false, false), (Loop.CanGiveCandy, Loop.CanGiveCoffee, Loop.CanKiss));
        Assert.Contains("CandyTimeTMP = 0:1", s.Run("show"));
        s.Run("wait 11");
        // Eleven seconds on, candy is ready again while coffee still waits, so coffee's cooldown
        // is the longer.
        Assert.True(Loop.CanGiveCandy);
        Assert.False(Loop.CanGiveCoffee);
    }

    [Fact]
    public void PremiumActionsSpendTheSavedStock()
    {
        var all = Enum.GetValues<GameProgress.PremiumActionsListing>();
        Session s = LevelPlay.Level(b => b.Cooks = 3,
            d => { foreach (var a in all) d.PremiumActions.SetActionAmount(a, 1); });
        Employee[] cooks = Loop.Units.ToArray();
        // The save gives one of each premium action; the second cook gets fury 3 so the clicks
        // made while it is selected can be seen to bring it to 0.
        cooks[1].Fury = 3;
        s.Run("tap " + cooks[0].SpriteHandler.Name, "wait 0.1");
        cooks[0].WillPower = 0;
        s.Run("click KickBtn", "click EnergyDrinkBtn", "click RewardBtn", "click PerformanceX3Btn",
            "click VampirismBtn", "tap " + cooks[1].SpriteHandler.Name, "click ThunderBtn", "click HypnosysBtn");
        Assert.Equal((60, true, true, 0), (cooks[0].WillPower, cooks[0].Rewarded, cooks[0].PerformanceX3, cooks[1].Fury));
        // Every action but BusinessTrip must be down from 1 to 0, spent once by the clicks above;
        // BusinessTrip is left out of the check.
        foreach (var a in all.Where(a => a != GameProgress.PremiumActionsListing.BusinessTrip))
            Assert.Equal((a, 0), (a, GameProgress.Instance.Data.PremiumActions.GetActionAmount(a)));
        Assert.Contains("ThunderBtn [button, not interactable]", s.Run("show"));
    }

    [Fact]
    public void FastForwardPauseResumeRestartQuitAndPan()
    {
        Session s = LevelPlay.Level();
        s.Run("click FastForward");
        Assert.Equal(2f, Time.timeScale);
        foreach (int speed in new[] { 3, 5 })
        {
            int cycles = Loop.GameCycles;
            s.Run("click FastForward" + speed, "wait 2");
            // About two cycles per unit of speed must pass in the 2-second wait, within one either
            // way: 5 to 7 at speed 3, 9 to 11 at speed 5.
            Assert.InRange(Loop.GameCycles - cycles, 2 * speed - 1, 2 * speed + 1);
        }
        s.Run("click NormalSpeed", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        s.Run("click PauseButton", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        s.Run("click Resume", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        float x = Loop.transform.position.x;
        // Holding d for half a second must pan the view along x; clearing the keys stops the pan
        // for the steps that follow.
        EngineHost.KeysHeld.Add("d");
        s.Run("wait 0.5");
        EngineHost.KeysHeld.Clear();
        Assert.True(Loop.transform.position.x > x);
        s.Run("wait 3", "click PauseButton", "click Restart", "wait 1");
        Assert.Equal(1, Loop.GameCycles);
        s.Run("click PauseButton", "click Quit");
        // Quit leaves for build index 1, the scene the other tests open as the map.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheMadamDistractsUntilTalkedToFourTimes()
    {
        // Equal minimum and maximum pin each event to one start time: the madam at 25 seconds and
        // the beavers at 70.
        Session s = LevelPlay.Level(b => { b.Cooks = 2; b.Event1MinStart = b.Event1MaxStart = 25; b.Event2MinStart = b.Event2MaxStart = 70; });
        Assert.Contains("Secretary/Btn1 [button]", s.Run("wait 10", "show"));
        s.Run("click Secretary/Btn1");
        Assert.Equal(Loop.ML.GetStringEx("df_warn"), LevelPlay.Ui<TMPro.TMP_Text>("InfoDialog/message").text);
        s.Run("click InfoDialog/OkBtn", "wait 17");
        Employee madam = LevelPlay.Unit("Female_");
        Assert.All(Loop.Units.Where(u => u != madam), u => Assert.True(u.Distracted));
        for (int i = 0; i < 4; i++)
            s.Run("tap " + madam.SpriteHandler.Name, "wait 1.5", "click ConversationDialog/OkBtn", "wait 1");
        s.Run("wait 3");
        Assert.True(Loop.Event1Finished);
        Assert.True(Loop.DistractingFemaleSuccess);
        Assert.Equal(Loop.ML.GetStringEx("df_win"), LevelPlay.Ui<TMPro.TMP_Text>("InfoDialog/message").text);
        s.Run("click InfoDialog/OkBtn", "wait 20");
        Assert.DoesNotContain(madam, Loop.Units);
        // The beavers are due after she has gone: the secretary warns of them and they come.
        s.Run("wait 20", "click Secretary/Btn1");
        Assert.Equal(Loop.ML.GetStringEx("irr_bv_start"), LevelPlay.Ui<TMPro.TMP_Text>("InfoDialog/message").text);
        Assert.NotNull(Loop.IrritatingBeavers);

        // Talked to three times, she leaves when her willpower runs out, and the beavers, due
        // while she stayed, come after her result.
        s = LevelPlay.Level(b => { b.Cooks = 2; b.Event1MinStart = b.Event1MaxStart = 25; b.Event2MinStart = b.Event2MaxStart = 30; b.DistractingFemaleLifeSpan = 20; });
        s.Run("wait 27");
        madam = LevelPlay.Unit("Female_");
        for (int i = 0; i < 3; i++)
            s.Run("tap " + madam.SpriteHandler.Name, "wait 1.5", "click ConversationDialog/OkBtn", "wait 1");
        s.Run("wait 25");
        Assert.True(Loop.Event1Finished);
        Assert.False(Loop.DistractingFemaleSuccess);
        Assert.Equal(Loop.ML.GetStringEx("df_lose"), LevelPlay.Ui<TMPro.TMP_Text>("InfoDialog/message").text);
        s.Run("click InfoDialog/OkBtn", "wait 2", "click Secretary/Btn1");
        Assert.Equal(Loop.ML.GetStringEx("irr_bv_start"), LevelPlay.Ui<TMPro.TMP_Text>("InfoDialog/message").text);
        Assert.NotNull(Loop.IrritatingBeavers);
    }

    [Fact]
    public void TappedLogsClearTheBeaversBeforeTheMadamComes()
    {
        Session s = LevelPlay.Level(b => b.Cooks = 1);
        // A run at five times speed reaches the beaver event, which comes first with the default
        // balance, so the secretary has its warning to give.
        s.Run("click FastForward5", "wait 38", "click NormalSpeed", "click Secretary/Btn1");
        Assert.Equal(Loop.ML.GetStringEx("irr_bv_start"), LevelPlay.Ui<TMPro.TMP_Text>("InfoDialog/message").text);
        s.Run("click InfoDialog/OkBtn", "wait 1");
        // Five logs, Log0 to Log4, are tapped a second apart; clearing them all wins the event and
        // frees every stuck worker.
        for (int i = 0; i < 5; i++)
            s.Run("tap Log" + i, "wait 1");
        s.Run("wait 2");
        Assert.True(Loop.IrritatingBeavers.Success);
        Assert.All(Loop.Units, u => Assert.False(u.Stuck));
        Assert.Equal(Loop.ML.GetStringEx("irr_bv_success"), LevelPlay.Ui<TMPro.TMP_Text>("InfoDialog/message").text);
        s.Run("click InfoDialog/OkBtn", "wait 1", "click FastForward5", "wait 60");
        Assert.Contains(Loop.Units, u => u is DistractingFemale);
    }

    [Fact]
    public void DraggingPansTheCameraAndClearsTheSelection()
    {
        Session s = LevelPlay.Start("10");
        LevelSystem7.Instance.PhaseLifeSpan = 1;
        s.Run("wait 2.5", "click InfoDialog/OkBtn", "wait 2.5", "click InfoDialog/OkBtn", "wait 2.5");
        CanvasGroup strip = LevelSystem7.Instance.SwipeControl.GetComponent<CanvasGroup>();
        Assert.Equal(1f, strip.alpha);
        // Dragging from CM_P_02 to StorageBuilding after selecting a cook must drop the selection,
        // move the view past z 5 and hide the strip.
        s.Run("tap " + LevelPlay.Unit("Cook_").SpriteHandler.Name, "drag CM_P_02 StorageBuilding", "wait 1");
        Assert.Null(Loop.SelectedEmployee);
        Assert.True(Loop.transform.position.z > 5f);
        Assert.Equal(0f, strip.alpha);
        s.Run("drag StorageBuilding CM_P_02", "wait 1");
        Assert.Equal(1f, strip.alpha);
    }

    [Fact]
    public void TheSmugglerSellsOneBonusForCookies()
    {
        Session s = LevelPlay.Level(null, d => d.Cookies = 50);
        KontrabandaManager smuggler = LevelPlay.Ui<KontrabandaManager>("Kontrabanda");
        // The smuggler's first visit is brought forward to 2 seconds so it is there after the
        // 3-second wait.
        smuggler.FirstAppearanceTime = 2;
        s.Run("wait 3", "click BonusButton", "click Button1");
        // One bonus costs 20 cookies, 50 to 30, and food ends at 800.
        Assert.Equal(30, GameProgress.Instance.Data.Cookies);
        Assert.Equal(800, Loop.Storage.Food);
        s.Run("wait 1");
        Assert.False(smuggler.BonusButton.activeSelf);
    }

    /// <summary>
    /// The rows put the first star at 500 of 1000 built (499 earns none), the second at 750 and the
    /// third at 1000; saved is the stars already in the save.
    /// </summary>
    [Theory]
    [InlineData(0, 499, 0)]
    [InlineData(0, 500, 1)]
    [InlineData(1, 750, 2)]
    [InlineData(3, 1000, 3)]
    public void EndGivesStarsByCompletionAndCookiesOnlyForStarsGained(int saved, int built, int stars)
    {
        Session s = LevelPlay.Level(b => { b.Cooks = 1; b.MaxGameCycles = 3; b.CastleCapacity = 1000; b.CastlePrebuilt = built; },
            d => { d.Cookies = 10; d.SetLevelData(GameLevels.EducationalLevel1, saved, false, -2); });
        s.Run("wait 20");
        GameProgress.MainData data = GameProgress.Instance.Data;
        GameProgress.LevelData level = data.GetLevelDataByGameLevel(GameLevels.EducationalLevel1);
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        // The save keeps the best result while CurrentCompletion holds this run's stars: saved 1
        // with 2 earned gives (2, 2), and saved 0 with 0 earned gives (0, 0).
        Assert.Equal((Math.Max(saved, stars), stars), (level.Completion, level.CurrentCompletion));
        // Cookies pay 5 per star above the saved count: 10 + 5 × (2 − 1) = 15 for the 750 row, and
        // 10 for the 1000 row, where nothing new is gained.
        Assert.Equal(10 + 5 * Math.Max(stars - saved, 0), data.Cookies);
        Assert.Equal(level.Completion > 0, data.GetLevelData(1).Unlocked);
    }

    [Fact]
    public void CookiesCollectedInOneFrameStillEndTheLevel()
    {
        Session s = LevelPlay.Level(b => { b.Cooks = 1; b.MaxGameCycles = 3; b.CastleCapacity = 1000; b.CastlePrebuilt = 500; },
            d => d.Cookies = 10);
        GameObject[] cookies = { };
        for (int i = 0; i < 60 && cookies.Length == 0; i++)
        {
            s.Run("wait 0.5");
            cookies = GameObject.FindGameObjectsWithTag("Cookie");
        }
        // All cookies start together from one point, so they reach the counter in the same frame.
        foreach (GameObject cookie in cookies)
        {
            cookie.transform.position = cookies[0].transform.position;
            cookie.GetComponent<CookieController>().PrematureDeath();
        }
        s.Run("wait 10");
        // With 500 of 1000 built (one star), five cookies fly, the save goes from 10 to 15, and
        // the level still moves on to build index 5.
        Assert.Equal((5, 5), (cookies.Length, SceneManager.GetActiveScene().buildIndex));
        Assert.Equal(15, GameProgress.Instance.Data.Cookies);
    }

    [Fact]
    public void TheMapShowsTheNextLevelUnlockedAfterAWin()
    {
        Session s = LevelPlay.Level(b => b.GetComponent<GameLoop>().EndNowWith = LevelResult.Bronze);
        // With no wait after the first load the level has not ended, so the map still shows Level2
        // locked.
        Assert.Contains("Level2 [button, not interactable]", s.Run("scene 1", "show"));
        s.Run("scene 2", "wait 3");
        Assert.Equal(1, GameProgress.Instance.Data.GetLevelData(0).Completion);
        Assert.Contains("Level2 [button]", s.Run("scene 1", "show"));
    }

    [Fact]
    public void DebugWindowsAddStockRetrainAndSnapshotTheLevel()
    {
        Session s = LevelPlay.Level(b => b.Cooks = 1, d => { d.Cookies = 42; d.SetLevelData(GameLevels.EducationalLevel1, 2, false, -2); });
        // The debug window adds 300 food, so a stock of 100 reads 400 a second later.
        s.Run("click Add", "click Food 300", "click Add", "wait 1");
        Assert.Equal(400, Loop.Storage.Food);
        // With no snapshot yet, LoadSnapshot leaves the level as it is.
        s.Run("tap " + LevelPlay.Unit("Cook_").SpriteHandler.Name, "click Educate", "click Fishers 0", "wait 1", "click LoadSnapshot");
        Assert.Equal((0, 1), (Loop.totalCooks, Loop.totalFishers));
        s.Run("click SaveSnapshot");
        int cycles = Loop.GameCycles;
        s.Run("wait 5", "click Add", "click Food 400", "click Add", "click LoadSnapshot");
        // Loading puts back the saved cycle count and the 400 food, undoing five seconds of play
        // and the second 400 added.
        Assert.Equal((cycles, 400), (Loop.GameCycles, Loop.Storage.Food));
        Assert.Equal("Fisher", Assert.Single(Loop.Units).GetType().Name);
        // A snapshot holding a type that is not one of the snapshot's own is refused.
        Loop.Storage.Positions[0] = new OtherVector();
        s.Run("click SaveSnapshot");
        Assert.False(GameDataSerialization.Instance.Load());
        // The snapshot has its own file: the map still reads the progress save.
        string map = s.Run("scene 1", "show");
        // The map still reads 42 cookies and, with 2 stars saved for the first level, shows Level2
        // open.
        Assert.Contains("Cookies = 42", map);
        Assert.Contains("Level2 [button]", map);
        // A level won by the castle leaves its line in the score log, which the next level shows.
        s.Run("scene 2");
        Loop.Castle.Prebuilt = Loop.Balance.CastleCapacity;
        s.Run("wait 5", "scene 2");
        Assert.Contains("EducationalLevel1 -> 2000 (100%)", s.Run("click ShowScores", "show"));
        Assert.DoesNotContain("EducationalLevel1 ->", s.Run("click Close", "click DeleteScores", "click ShowScores", "show"));
        // A snapshot taken with no units loads back in full.
        s = LevelPlay.Level();
        int food = Loop.Storage.Food;
        s.Run("click SaveSnapshot", "click Add", "click Food 300", "click Add", "click LoadSnapshot");
        Assert.Equal(food, Loop.Storage.Food);
    }

    /// <summary>
    /// A CustomVector2 subclass defined only in this test, so a snapshot holding it carries a type
    /// the loader refuses.
    /// </summary>
    [Serializable]
    class OtherVector : CustomVector2
    {
        public OtherVector() : base(0f, 0f, false) { }
    }
}
