/*
 * Runs timed game actions from GameLoop.Instance.ActionsSchedule, a map from game cycle to the
 * actions due then. UpdateAndExecute applies the entry for the current GameCycles, turning each
 * action into a flag change or a teacher call, then removes that entry. ScheduleAction adds an
 * action at an offset in cycles, and SecondsUntilNext reports how long until an action is due.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class GameActionsManager 
{
    public static void UpdateAndExecute()
    {        
        if (GameLoop.Instance.ActionsSchedule.ContainsKey(GameLoop.Instance.GameCycles))
        {
            // Walks the list back to front; duplicates simply repeat their effect, and dropping
            // the entry afterwards keeps a cycle from running twice.
            int index = GameLoop.Instance.ActionsSchedule[GameLoop.Instance.GameCycles].Count;
            while (index-- > 0)
            {
                switch (GameLoop.Instance.ActionsSchedule[GameLoop.Instance.GameCycles][index])
                {
                    case GameActions.GetCandy:
                        GameLoop.Instance.CanGiveCandy = true;
                        break;
                    case GameActions.MakeCoffee:
                        GameLoop.Instance.CanGiveCoffee = true;
                        break;
                    case GameActions.EnableKiss:
                        GameLoop.Instance.CanKiss = true;
                        break;
                    case GameActions.EnableKick:
                        GameLoop.Instance.CanYell = true;
                        break;
                    case GameActions.SoberUp:
                        GameLoop.Instance.OnStimulants = false;
                        break;
                    case GameActions.GiveDiscount:
                        GameLoop.Instance.TeacherController.GiveDiscount();
                        break;
                    case GameActions.FocusOnTeacher:
                        GameLoop.Instance.TeacherController.FocusCameraOnTeacher();
                        break;
                }                
            }
            GameLoop.Instance.ActionsSchedule.Remove(GameLoop.Instance.GameCycles);            
        }        
    }

    public static void ScheduleAction(int delay, GameActions action, bool afterLatest = false)
    {
        int keyTime;
        if (afterLatest)
        {
            // afterLatest offsets from the last key the schedule enumerates instead of from now;
            // LINQ Last() throws InvalidOperationException on an empty schedule.
            keyTime = GameLoop.Instance.ActionsSchedule.Keys.Last() + delay;
        }
        else
        {
            keyTime = GameLoop.Instance.GameCycles + delay;
        }

        if (GameLoop.Instance.ActionsSchedule.ContainsKey(keyTime))
        {
            GameLoop.Instance.ActionsSchedule[keyTime].Add(action);
        }
        else
        {
            GameLoop.Instance.ActionsSchedule.Add(keyTime, new List<GameActions>() { action});
        }
    }

    /// <summary>
    /// Returns cycles from now to the first entry found holding the action, or 0 when none is
    /// scheduled, so 0 also covers an action due this cycle.
    /// </summary>
    public static int SecondsUntilNext(GameActions action)
    {
        foreach (var entry in GameLoop.Instance.ActionsSchedule)
        {
            if (entry.Value.Contains(action))
            {
                return entry.Key - GameLoop.Instance.GameCycles;
            }
        }
        return 0;
    }
}
