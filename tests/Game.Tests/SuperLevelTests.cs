// The super level (scene 14): a delivered quest, the end with its score on the leaderboard, an
// event with its outcome, and an accept button pressed too early.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SuperLevelTests
{
    [Fact]
    public void DeliveredQuestScoresAndTheScoreReachesTheLeaderboard()
    {
        Session session = new Session("14");
        // The tutorial question comes at 2 s; the 300 meteorites of the first quest 2 s later.
        session.Run("wait 2.5", "click YesNoDialog/NoBtn", "wait 3");
        SuperLevelController sl = SuperLevelController.Instance;
        GameBalance balance = GameLoop.Instance.Balance;
        int meteorites = GameLoop.Instance.Storage.Meteorites;
        int maxCycles = balance.MaxGameCycles;
        Assert.True(meteorites >= 300);

        string output = session.Run("click AcceptBtn1", "show");

        Assert.Equal(3, sl.BonusPoints);
        Assert.Equal(meteorites - 300, GameLoop.Instance.Storage.Meteorites);
        Assert.True(balance.MaxGameCycles > maxCycles);
        Assert.Contains("SuperLevel/PointsText = 3", output);

        // Run the clock out: the results screen counts up to the points.
        balance.MaxGameCycles = GameLoop.Instance.GameCycles + 2;
        output = session.Run("wait 4", "show");
        Assert.Contains("GameOverMenu/Counter = 3", output);
        Assert.Contains("GameOverMenu/SLLvlComplete = Level complete!", output);

        output = session.Run("click GameOverMenu/SendScoresToLeaderboard", "click GameOverMenu/ShowLeaderboards");
        Assert.Contains("Leaderboard LEADERBOARD_ID_PLACEHOLDER: 3", output);

        session.Run("click GameOverMenu/Restart");
        Assert.Equal(14, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, SuperLevelController.Instance.BonusPoints);

        // A preview drawn with no time bonus (as late in a level) runs out at once in its slot.
        SuperLevelController.Instance.Profit = 0f;
        session.Run("wait 2.5", "click YesNoDialog/NoBtn", "wait 3", "click AcceptBtn1");
        Storage storage = GameLoop.Instance.Storage;
        storage.Cash = storage.Fish = storage.Food = storage.Ice = storage.IceCubes = storage.Meteorites = 500;
        output = session.Run("wait 1", "click AcceptBtn1", "wait 2", "show");
        Assert.True(SuperLevelController.Instance.BonusPoints > 3);
        Assert.Contains("SuperLevel/QuestTimeBonusText1 = +0:00", output);
    }

    [Fact]
    public void SnowedInStorageIsClearedByATap()
    {
        Session session = new Session("14");
        session.Run("wait 2.5", "click YesNoDialog/NoBtn", "wait 1");
        SuperLevelController sl = SuperLevelController.Instance;

        // The events generator draws the only weight there is at the event's time.
        GameObject.Find("SuperLevelEventsGenerator").GetComponent<SuperLevelEventsGenerator>().interactiveEventsList =
            new[] { new GameEventUnit { eventTime = GameLoop.Instance.GameCycles + 1, Snow = 1 } };
        session.Run("wait 1.5", "click InfoDialog/OkBtn", "wait 11");
        Assert.False(GameLoop.Instance.Storage.CanBeAccessed);
        Assert.Same(sl.Storage3, sl.StorageBuilding.sprite);

        session.Run("tap StorageBuilding", "wait 2");
        Assert.True(GameLoop.Instance.Storage.CanBeAccessed);
        Assert.Same(sl.Storage0, sl.StorageBuilding.sprite);

        // A walrus with the default lifespan of 120 s counts down from 120.
        sl.InitiateInteractiveEvent(InteractiveEvents.Walrus);
        GameObject.Find("Walrus(Clone)").GetComponent<SuperWalrusController>().WalrusLifeSpan = 120f;
        string output = session.Run("click InfoDialog/OkBtn", "wait 12.5", "show");
        Assert.Contains("Walrus(Clone)/Timer = 108", output);
    }

    [Fact]
    public void AcceptPressedBeforeTheStockIsEnoughDoesNothing()
    {
        Session session = new Session("14");
        // The first quest asks 300 meteorites; the store has none before the tutorial question.
        string output = session.Run("wait 1.2", "click AcceptBtn1");

        Assert.Contains("not clickable", output);
        Assert.Equal(0, SuperLevelController.Instance.BonusPoints);
        Assert.Equal(0, GameLoop.Instance.Storage.Meteorites);
    }

    [Fact]
    public void UfoWaitsWhileAllAreTargetedAndLeavesEmptyWhenAllAreFurious()
    {
        Session session = new Session("14");
        session.Run("wait 2.5", "click YesNoDialog/NoBtn", "wait 1");
        foreach (Employee u in GameLoop.Instance.Units)
            u.IsTargeted = true;
        SuperLevelController.Instance.InitiateInteractiveEvent(InteractiveEvents.UFO);
        SuperUFOController ufo = GameObject.Find("UFO(Clone)").GetComponent<SuperUFOController>();
        // It turns to seeking after 5 s; a frame stuck drawing targets is let go after the limit.
        System.Threading.Tasks.Task frames = System.Threading.Tasks.Task.Run(() => session.Run("click InfoDialog/OkBtn", "wait 7"));
        bool done = frames.Wait(System.TimeSpan.FromSeconds(30));
        GameLoop.Instance.Units[0].IsTargeted = false;
        frames.Wait();
        Assert.True(done);
        Assert.Null(ufo.Hostage);

        foreach (Employee u in GameLoop.Instance.Units)
            u.Fury = GameLoop.Instance.Balance.MaxFury;
        session.Run("wait 30");
        Assert.Null(GameObject.Find("UFO(Clone)"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
