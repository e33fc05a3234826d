// The quest levels (4, 5, 6, 7, 8): each level's own job through the player's scene code and
// commands, and the taps that find too little in the store.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots one quest level by build index, closes its opening dialogs, then sets store
/// amounts or game cycles directly on GameLoop before tapping, so each request is met or missed on
/// purpose.
/// </summary>
public class QuestLevelTests
{
    /// <summary>Waits, then clicks OK on the info dialog until no other follows within 2.5 s.</summary>
    static void CloseDialogs(Session session, string seconds = "0")
    {
        // The first wait lets the level's dialog appear; with the default of "0", only a dialog
        // already open is closed.
        session.Run("wait " + seconds);
        // Each OK is followed by 2.5 s, enough for a next dialog to open before the check repeats.
        while (GameLoop.Instance.InfoDialog.gameObject.activeSelf)
            session.Run("click InfoDialog/OkBtn", "wait 2.5");
    }

    static string Text(string key)
    {
        // Resolves a text key in the running game's language, so asserts compare with what the
        // dialog really shows.
        return GameLoop.Instance.ML.GetStringEx(key);
    }

    [Fact]
    public void UnionPaidWithEnoughCashFreesTheIceDealers()
    {
        // Scene 9 holds the trade union, and its text keys start with Level4.
        Session session = new Session("9");
        CloseDialogs(session, "3.5");

        // 300 cash: the union is asked, but Yes is off and nothing is paid.
        string output = session.Run("tap TradeUnion", "wait 0.5", "click YesNoDialog/YesBtn", "click YesNoDialog/NoBtn", "wait 1");
        // With 300 cash the Yes button is off, so its click is reported and No closes the dialog.
        Assert.Contains("not clickable", output);
        Assert.Equal(300, GameLoop.Instance.Storage.Cash);
        Assert.False(GameLoop.Instance.Tutorial2QuestPassed);
        Assert.Contains(GameLoop.Instance.Units, u => u is IceDealer && u.Stuck);

        // At 1000 the secretary says so; then the union takes it.
        GameLoop.Instance.Storage.Cash = 1000;
        // Raising the cash brings a secretary dialog, which is closed before the union is tapped
        // again.
        CloseDialogs(session, "1.5");
        // Yes takes the whole 1000, frees the ice dealers, passes the quest and removes the union
        // from the map.
        session.Run("tap TradeUnion", "wait 0.5", "click YesNoDialog/YesBtn", "wait 1");
        CloseDialogs(session);

        Assert.True(GameLoop.Instance.Tutorial2QuestPassed);
        Assert.Equal(0, GameLoop.Instance.Storage.Cash);
        Assert.DoesNotContain(GameLoop.Instance.Units, u => u is IceDealer && u.Stuck);
        Assert.Null(PlayerCommands.Find("TradeUnion"));
    }

    [Fact]
    public void FedWalrusesReleaseTheirWorkers()
    {
        // The union quest is passed first, since the walruses come after it.
        Session session = new Session("9");
        CloseDialogs(session, "3.5");
        GameLoop.Instance.Storage.Cash = 1000;
        session.Run("tap TradeUnion", "wait 0.5", "click YesNoDialog/YesBtn", "wait 1");
        CloseDialogs(session);

        // The first walrus comes 60 s later, at the ice dealers' cabin; 300 fish feed it.
        session.Run("wait 62");
        // The walrus keeps the ice dealers completely stuck until it is fed.
        Assert.Contains(GameLoop.Instance.Units, u => u is IceDealer && u.CompletelyStuck);
        GameLoop.Instance.Storage.Fish = 300;
        // Tapping it with 300 fish uses them all and releases every unit.
        session.Run("tap Walrus(Clone)");
        Assert.Equal(0, GameLoop.Instance.Storage.Fish);
        Assert.DoesNotContain(GameLoop.Instance.Units, u => u.CompletelyStuck);

        // The second one 30 s after, at the ice workshop.
        session.Run("wait 31");
        // The second walrus stands at WalrusPoint2, and feeding it brings the secretary's third
        // text.
        Assert.NotNull(PlayerCommands.Find("WalrusPoint2/Walrus(Clone)"));
        GameLoop.Instance.Storage.Fish = 300;
        session.Run("tap Walrus(Clone)", "wait 1");
        Assert.Equal(Text("Level4_Secretary3"), GameLoop.Instance.InfoDialog.message.text);
    }

    [Fact]
    public void TeacherPaidWithCashAndFoodPassesTheQuest()
    {
        // Scene 4 holds the teacher, whose quest ends with the Level5_done text.
        Session session = new Session("4");
        CloseDialogs(session, "1.5");
        // The quest asks 1500 each of cash and food, shown as 15; in the cycle-370 test, 1400 is
        // shown as 14.
        Assert.Contains("QuestImage2/QuestText2 = 3/15", session.Run("show"));

        // Enough cash but too little food: nothing is paid.
        GameLoop.Instance.Storage.Cash = 1500;
        // 1500 cash covers only half of the request, so Yes stays off and No closes the dialog.
        string output = session.Run("tap Teacher", "wait 0.5", "click YesNoDialog/YesBtn", "click YesNoDialog/NoBtn", "wait 1");
        Assert.Contains("not clickable", output);
        Assert.Equal(1500, GameLoop.Instance.Storage.Cash);
        Assert.False(GameLoop.Instance.QuestPassed);

        // With 1600 food, paying takes 1500 of each, leaving 0 cash and 100 food.
        GameLoop.Instance.Storage.Food = 1600;
        session.Run("tap Teacher", "wait 0.5", "click YesNoDialog/YesBtn", "wait 1");
        Assert.True(GameLoop.Instance.QuestPassed);
        Assert.Equal(0, GameLoop.Instance.Storage.Cash);
        Assert.Equal(100, GameLoop.Instance.Storage.Food);
        Assert.Equal(Text("Level5_done"), GameLoop.Instance.InfoDialog.message.text);
        Assert.Null(PlayerCommands.Find("Teacher"));

        // Builders can be trained again.
        CloseDialogs(session);
        // Selecting a cook and switching the actions panel to training shows the builder button
        // enabled again after the quest.
        session.Run("tap Cook_3", "click ActionsUI/SwitchMode");
        Assert.True(GameLoop.Instance.ActionsUIController.TrainingController.BuilderButton.interactable);
    }

    [Fact]
    public void CameraGoesToTheTeacherWhoGivesADiscountAtCycle370()
    {
        Session session = new Session("4");
        CloseDialogs(session, "1.5");

        // The camera has gone to the teacher.
        Assert.True(GameLoop.Instance.CameraPan.DetermineTargetProximity(GameLoop.Instance.TeacherController.transform.position) < 1f);

        // Setting the cycles to 369 makes cycle 370 pass within the 2 s wait; the teacher then
        // asks 1400 instead of 1500.
        GameLoop.Instance.GameCycles = 369;
        session.Run("wait 2");

        Assert.Equal(1400, GameLoop.Instance.TeacherController.RequiredGoldAndFood);
        Assert.Contains("QuestImage1/QuestText1 = 3/14", session.Run("show"));
    }

    [Fact]
    public void FifthGearPassesTheQuestAndLetsTheBuiltCastleEndTheLevel()
    {
        Session session = new Session("12");
        // Scene 12 is level 6, where the castle's victory waits for the gear quest.
        CloseDialogs(session, "2.5");

        // A built castle does not end level 6 before the gears are in.
        GameLoop.Instance.Castle.Prebuilt = GameLoop.Instance.Balance.CastleCapacity;
        session.Run("wait 2");
        // With the castle full but gears missing, no victory text appears.
        Assert.False(GameLoop.Instance.VictoryTextTMP.gameObject.activeSelf);

        // After cycle 480 a box with gears still missing gives a gear.
        LevelSystem6.Instance.CollectedGears = 4;
        // With four gears collected and the cycles at 480, the random box gives the fifth gear and
        // passes the quest.
        GameLoop.Instance.GameCycles = 480;
        string output = session.Run("tap RandomBox(Clone)", "wait 1.5", "show");
        Assert.Contains("InfoDialog/message = +1    <sprite index=6>", output);
        Assert.True(GameLoop.Instance.Tutorial2QuestPassed);

        // Once the quest is passed, the castle already built ends the level within 2 s.
        output = session.Run("wait 2", "show");
        Assert.Contains("VictoryText = " + Text("Victory"), output);
    }

    [Fact]
    public void ThreeSwipesClearAPhaseAndGiveTheStorageBack()
    {
        Session session = new Session("10");
        LevelSystem7 level = LevelSystem7.Instance;
        // A lifespan of 1 lets a phase begin while the opening dialogs are closed: the store is
        // shut, the storage shows Storage3 and the swipe control is fully visible.
        level.PhaseLifeSpan = 1;
        CloseDialogs(session, "2.5");

        Assert.False(GameLoop.Instance.Storage.CanBeAccessed);
        Assert.Equal("Storage3", level.StorageBuilding.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1f, level.SwipeControl.GetComponent<CanvasGroup>().alpha);

        // The direction turns after each swipe.
        level.PhaseLifeSpan = 1000;
        // The swipes run 1 to 4, 4 to 1 and 1 to 4 again, following the direction that turns after
        // each; the long lifespan set first leaves ending the phase to the swipes.
        session.Run("drag ImageObj1 ImageObj2 ImageObj3 ImageObj4", "wait 2.5",
            "drag ImageObj4 ImageObj3 ImageObj2 ImageObj1", "wait 2.5",
            "drag ImageObj1 ImageObj2 ImageObj3 ImageObj4", "wait 2.5");

        Assert.True(GameLoop.Instance.Storage.CanBeAccessed);
        Assert.Equal("Storage2", level.StorageBuilding.GetComponent<SpriteRenderer>().sprite.name);
        // Each swipe's snow stops after 2 seconds, though the direction turned meanwhile.
        Assert.False(level.SnowParticleSystemL.gameObject.activeSelf);
        // Both snow systems must be off 2.5 s after the last swipe.
        Assert.False(level.SnowParticleSystemR.gameObject.activeSelf);
    }

    [Fact]
    public void CameraGoesToTheExchangeWhichTradesOnceThenPaysNothing()
    {
        // Scene 13 is level 8, and after the dialogs the camera ends on the exchange.
        Session session = new Session("13");
        CloseDialogs(session, "1.5");

        Assert.True(GameLoop.Instance.CameraPan.DetermineTargetProximity(LevelSystem8.Instance.InteractiveExchange.position) < 1f);

        Storage storage = GameLoop.Instance.Storage;
        int cubes = storage.IceCubes;
        // The one trade adds 500 ice cubes and takes all cash, food and ice, so their sum is 0.
        session.Run("tap InteractiveExchange", "wait 0.5", "click YesNoDialog/YesBtn");
        Assert.Equal(cubes + 500, storage.IceCubes);
        Assert.Equal(0, storage.Cash + storage.Food + storage.Ice);
        session.Run("wait 1", "tap InteractiveExchange", "wait 0.5");
        cubes = storage.IceCubes;
        // A second offer has Yes off and changes nothing; No closes it so no dialog stays open.
        Assert.Contains("not clickable", session.Run("click YesNoDialog/YesBtn"));
        Assert.Equal(cubes, storage.IceCubes);
        Assert.Equal(0, storage.Cash + storage.Food + storage.Ice);
        session.Run("click YesNoDialog/NoBtn");
    }

    [Fact]
    public void KingsAuraStopsAWorkerUntilHeLeavesIt()
    {
        Session session = new Session("13");
        CloseDialogs(session, "1.5");
        // Scene 13 has a NervousKing among its units.
        Employee king = GameLoop.Instance.Units.Find(u => u is NervousKing);
        Assert.NotNull(king);

        Employee cook = GameLoop.Instance.Units.Find(u => u is Cook);
        // Warped onto the king, the cook is inside his aura: within 0.2 s it is completely stuck,
        // with event data 13.
        cook.SpriteHandler.NavMeshAgent.Warp(king.SpriteHandler.UnitObj.transform.position);
        session.Run("wait 0.2");
        Assert.True(cook.CompletelyStuck);
        Assert.Equal(13, cook.EventDataInt);

        // At 20 units along x the cook is out of the aura, and after 7 s it works again.
        cook.SpriteHandler.NavMeshAgent.Warp(king.SpriteHandler.UnitObj.transform.position + new Vector3(20f, 0f, 0f));
        session.Run("wait 7");
        Assert.False(cook.CompletelyStuck);

        // Whatever wanders stays on the map's ground.
        for (int second = 0; second < 60; second++)
        {
            session.Run("wait 1");
            foreach (Employee unit in GameLoop.Instance.Units)
            {
                Vector3 position = unit.SpriteHandler.UnitObj.transform.position;
                // For 60 s, every unit's x and z must stay within 30 of the origin; the message
                // names the unit and its position.
                Assert.True(Mathf.Abs(position.x) <= 30f && Mathf.Abs(position.z) <= 30f, unit.SpriteHandler.Name + " at " + position);
            }
        }
    }
}
