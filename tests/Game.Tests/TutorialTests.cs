// The three tutorials, followed through the player's commands as a player would: OK on
// the secretary's dialogs, a tap on the penguin with the arrow, a click on the one open button.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    static GameLoop Loop => GameLoop.Instance;

    static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Plays the tutorial's guidance until done: closes dialogs, taps the marked (or, with pick, the
    /// picked) penguin, clicks the only open action button, else waits fast-forwarded.
    /// </summary>
    static void Follow(Session s, Func<bool> done, Func<Employee> pick = null)
    {
        for (int i = 0; i < 3000 && !done(); i++)
        {
            Employee marked = Loop.Units.FirstOrDefault(u => u.SpriteHandler.UnitObj.transform.Find("ArrowCanvas(Clone)") != null);
            Employee target = !Loop.UnitsCanBeSelected ? null : marked ?? (Loop.SelectedEmployee == null ? pick?.Invoke() : null);
            Button[] open = Loop.ActionsUIController.GetComponentsInChildren<Button>().Where(b => b.enabled && b.interactable).ToArray();
            if (Loop.InfoDialog.gameObject.activeSelf)
                s.Run("click InfoDialog/OkBtn", "wait 0.5");
            else if (target != null && target != Loop.SelectedEmployee)
                s.Run("click NormalSpeed", "wait 0.2", "tap " + target.SpriteHandler.Name, "wait 0.5");
            else if (open.Length == 1)
                s.Run("click " + open[0].name, "wait 0.5");
            else
                s.Run("click FastForward", "wait 1");
        }
        Assert.True(done());
    }

    [Fact]
    public void Tutorial1TeachesEachJobThenTheCastleEndsTheLevel()
    {
        Session s = LevelPlay.Start("2");
        Follow(s, () => Loop.ActionsUIController.SwitchMode.interactable);
        // A button the step does not allow does nothing.
        Assert.Contains("FeedBtn is not clickable", s.Run("click FeedBtn"));
        Assert.Equal((1, 0), (Loop.totalBuilders, Loop.Storage.Food));
        Follow(s, () => Loop.totalIceDealers == 1 && Loop.Storage.Ice >= 100);
        Assert.Equal(new[] { "Builder", "IceHandler", "IceDealer" }, Loop.Units.Select(u => u.GetType().Name));
        Follow(s, () => !Loop.UnitsCanBeSelected);
        Assert.Equal(Loop.ML.GetStringEx("EducationalLevel1_Secretary21"), Loop.InfoDialog.message.text);
        // Each time the victory stars are shown, they appear one a second after two seconds.
        Follow(s, () => Loop.Stars.activeSelf);
        Func<int> stars = () => Loop.Stars.GetComponent<StarsController>().Stars.Count(o => o.activeSelf);
        Loop.Stars.SetActive(false);
        Loop.Stars.SetActive(true);
        s.Run("wait 2.5");
        Assert.Equal(1, stars());
        s.Run("wait 2");
        Assert.Equal(3, stars());
        Loop.Stars.SetActive(false);
        Loop.Stars.SetActive(true);
        Assert.Equal(0, stars());
        Follow(s, () => Scene == 5);
        Assert.Equal(3, GameProgress.Instance.Data.GetLevelData(0).Completion);
        Assert.True(GameProgress.Instance.Data.GetLevelData(1).Unlocked);
    }

    [Fact]
    public void Tutorial2RetrainsThreeCooksThenCoffeeYellCandyAndThunder()
    {
        Session s = LevelPlay.Start("3");
        Follow(s, () => Loop.totalBuilders == 1);
        Assert.Equal((0, 1, 1), (Loop.totalCooks, Loop.totalIceDealers, Loop.totalIceHandlers));
        Assert.True(Loop.Tutorial2QuestPassed);
        // Each step wants a tired penguin it has not had yet; thunder then wants anyone.
        var seen = new System.Collections.Generic.List<Employee>();
        Func<Employee> tired = () =>
        {
            Employee e = Loop.Units.FirstOrDefault(u => u.Stars <= 3 && !seen.Contains(u)) ?? Loop.Units.FirstOrDefault(u => u.Stars <= 3);
            if (e != null && !seen.Contains(e))
                seen.Add(e);
            return e;
        };
        Follow(s, () => !Loop.CanGiveCandy && !Loop.CanGiveCoffee, tired);
        Follow(s, () => GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Thunder) == 0, tired);
        Assert.All(Loop.Units, u => Assert.Equal(5, u.Stars));
        string shop = Loop.ML.GetStringEx("EducationalLevel2_Secretary8");
        Follow(s, () => Loop.InfoDialog.gameObject.activeSelf && Loop.InfoDialog.message.text == shop);
        s.Run("click InfoDialog/OkBtn", "wait 1");
        Assert.NotNull(PlayerCommands.Find("Arrow"));
        s.Run("click ShopButton");
        Assert.Null(PlayerCommands.Find("Arrow"));
    }

    [Fact]
    public void Tutorial2WithoutASaveLetsTheThunderStepPass()
    {
        Session s = new Session("3");
        string shop = Loop.ML.GetStringEx("EducationalLevel2_Secretary8");
        Follow(s, () => Loop.InfoDialog.gameObject.activeSelf && Loop.InfoDialog.message.text == shop,
            () => Loop.Units.FirstOrDefault(u => u.Stars <= 3 && u.Fury == 0));
        Assert.Null(GameProgress.Instance.Data);
        Assert.True(Loop.UnitsCanBeSelected);
    }

    [Fact]
    public void Tutorial3ChiefsFoodQuestOpensTheEndAndATapFreesTheUfosPenguin()
    {
        Session s = LevelPlay.Start("8");
        Follow(s, () => !Loop.InfoDialog.gameObject.activeSelf && PlayerCommands.Find("Chief").GetComponent<ChiefController>().Interactable);
        // The castle alone does not end this level.
        Loop.Castle.Prebuilt = Loop.Castle.Capacity;
        s.Run("wait 3", "tap Chief", "wait 0.5", "click YesNoDialog/NoBtn");
        Assert.Equal(8, Scene);
        Loop.Castle.Prebuilt = 0;
        Follow(s, () => Loop.Tutorial2QuestPassed);
        Assert.True(Loop.Storage.Food < 500);
        UFOController ufo = null;
        Follow(s, () => (ufo = Enumerable.Range(0, 3).Select(i => PlayerCommands.Find("UFOShip" + i)?.GetComponent<UFOController>())
            .FirstOrDefault(u => u != null && u.Hostage != null && !u.Hostage.SpriteHandler.NavMeshAgent.enabled)) != null);
        Employee hostage = ufo.Hostage;
        s.Run("click NormalSpeed", "wait 0.2", "tap " + ufo.name, "wait 0.2");
        Assert.Null(ufo.Hostage);
        Assert.True(hostage.SpriteHandler.NavMeshAgent.enabled);
        Assert.NotEqual(1, hostage.EventDataInt);
        // With every penguin targeted, the freed saucer seeks again after 5 s and waits; a frame
        // stuck drawing targets is let go after the limit.
        foreach (Employee u in Loop.Units)
            u.IsTargeted = true;
        System.Threading.Tasks.Task frames = System.Threading.Tasks.Task.Run(() => s.Run("wait 7"));
        bool done = frames.Wait(TimeSpan.FromSeconds(30));
        hostage.IsTargeted = false;
        frames.Wait();
        Assert.True(done);
        UFOController[] ufos = Enumerable.Range(0, 3).Select(i => PlayerCommands.Find("UFOShip" + i)?.GetComponent<UFOController>()).Where(u => u != null).ToArray();
        foreach (Employee u in Loop.Units)
            u.IsTargeted = ufos.Any(x => x.Hostage == u);
        Loop.Castle.Prebuilt = Loop.Castle.Capacity;
        Follow(s, () => Scene == 5);
        Assert.Equal(3, GameProgress.Instance.Data.GetLevelData(2).Completion);
    }
}
