/*
 * Once per game cycle, fires each scheduled interactive event whose time matches the cycle,
 * choosing which event happens by a weighted lottery, and hands the result to
 * SuperLevelController. Update watches GameLoop's cycle counter and calls
 * checkForInteractiveEvents when it grows. That method calls FindLuckyEvent for each due entry
 * and, after the last entry, can repeat that entry's weights on a fixed interval. FindLuckyEvent
 * keeps running weight totals and the last result across calls, so each draw depends on earlier
 * ones.
 */
using UnityEngine;

public class SuperLevelEventsGenerator : MonoBehaviour
{
    [Header("Для гейм дизайнера")]
    [Tooltip("Список интерактивных событий. Если равен нулю, событий не будет.")]
    public GameEventUnit[] interactiveEventsList;

    [Header("Бесконечные повторы")]
    [Tooltip("Повторять последний набор вероятностей бесконечно?")]
    public bool repeatLastEvent;

    [Tooltip("Сколько секунд должно быть между повторами?")]
    public float timeBetweenRepeats;

    /// <summary>
    /// Last cycle value handled, so each cycle is checked once however many frames it lasts.
    /// </summary>
    private int gameTime;
    /// <summary>
    /// Previous draw; its weight is scaled by scaleLastEvent in the next draw.
    /// </summary>
    private InteractiveEvents lastEvent;

    // Счетчик количества всех событий для работы механики XTimeSinceLastEvent
    private int totalBoxes;
    private int totalCook;
    private int totalKing;
    private int totalMadam;
    private int totalNoEvent;
    private int totalSnow;
    private int totalUFO;
    private int totalWalrus;

    private void Update()
    {
        // Only the current cycle value is checked, so a value skipped when cycles jump by more
        // than one never fires its entries.
        if (GameLoop.Instance.GameCycles > gameTime)
        {
            checkForInteractiveEvents();
            gameTime = GameLoop.Instance.GameCycles;
        }
    }

    private void checkForInteractiveEvents()
    {
        for (int i = 0; i < interactiveEventsList.Length; i++)
        {
            // Entries sharing an eventTime each fire, one draw per entry, in array order.
            if (GameLoop.Instance.GameCycles == interactiveEventsList[i].eventTime)
            {
                InteractiveEvents newEvent = FindLuckyEvent(interactiveEventsList[i]);
                print("Нарандомило " + newEvent);
                SuperLevelController.Instance.InitiateInteractiveEvent(newEvent);
                lastEvent = newEvent;
            }
        }

        if (interactiveEventsList.Length > 0 && GameLoop.Instance.GameCycles > interactiveEventsList[interactiveEventsList.Length - 1].eventTime && repeatLastEvent)
        {
            // Example: a last entry at cycle 10 with timeBetweenRepeats 5 fires again at 15, 20,
            // 25 and so on; cycle 10 itself is handled by the loop above.
            int cyclesSinceLastEntry = GameLoop.Instance.GameCycles - interactiveEventsList[interactiveEventsList.Length - 1].eventTime;
            // int % float gives a float; with timeBetweenRepeats 0 the remainder is NaN, which
            // never equals 0, so nothing repeats.
            if (cyclesSinceLastEntry % timeBetweenRepeats == 0)
            {
                InteractiveEvents newEvent = FindLuckyEvent(interactiveEventsList[interactiveEventsList.Length - 1]);
                print("Нарандомило " + newEvent);
                SuperLevelController.Instance.InitiateInteractiveEvent(newEvent);
                lastEvent = newEvent;
            }
        }
    }

    private InteractiveEvents FindLuckyEvent(GameEventUnit geu)
    {
        // Every call adds the entry's weights to the totals, whichever mode the entry uses; the
        // winner's total is reset to 0 below, so with includeUnusedWeights an event's weight grows
        // with each draw it loses.
        totalBoxes += geu.Boxes;
        totalCook += geu.Cook;
        totalKing += geu.King;
        totalMadam += geu.Madam;
        totalNoEvent += geu.NoEvent;
        totalSnow += geu.Snow;
        totalUFO += geu.UFO;
        totalWalrus += geu.Walrus;

        // Example with includeUnusedWeights: a Madam weight of 2 that lost the two previous draws
        // enters the third with 6.
        int boxes = geu.includeUnusedWeights ? totalBoxes : geu.Boxes;
        int cook = geu.includeUnusedWeights ? totalCook : geu.Cook;
        int king = geu.includeUnusedWeights ? totalKing : geu.King;
        int madam = geu.includeUnusedWeights ? totalMadam : geu.Madam;
        int nothing = geu.includeUnusedWeights ? totalNoEvent : geu.NoEvent;
        int snow = geu.includeUnusedWeights ? totalSnow : geu.Snow;
        int ufo = geu.includeUnusedWeights ? totalUFO : geu.UFO;
        int walrus = geu.includeUnusedWeights ? totalWalrus : geu.Walrus;

        // Only the event drawn last time is scaled; with scaleLastEvent 0.5 a weight of 6 becomes
        // 3.
        switch (lastEvent)
        {
            case InteractiveEvents.None:
                nothing = Mathf.RoundToInt(nothing * geu.scaleLastEvent);
                break;
            case InteractiveEvents.Madam:
                madam = Mathf.RoundToInt(madam * geu.scaleLastEvent);
                break;
            case InteractiveEvents.Walrus:
                walrus = Mathf.RoundToInt(walrus * geu.scaleLastEvent);
                break;
            case InteractiveEvents.King:
                king = Mathf.RoundToInt(king * geu.scaleLastEvent);
                break;
            case InteractiveEvents.UFO:
                ufo = Mathf.RoundToInt(ufo * geu.scaleLastEvent);
                break;
            case InteractiveEvents.Snow:
                snow = Mathf.RoundToInt(snow * geu.scaleLastEvent);
                break;
            case InteractiveEvents.Boxes:
                boxes = Mathf.RoundToInt(boxes * geu.scaleLastEvent);
                break;
            case InteractiveEvents.Cook:
                cook = Mathf.RoundToInt(cook * geu.scaleLastEvent);
                break;
            default:
                print("switch (lastEvent) выдал дефаулт. Какой нахер дефаулт? Быстро фиксить!");
                break;
        }

        int total = nothing + boxes + cook + king + madam + snow + ufo + walrus;
        // The upper bound is exclusive, so lotery runs from 0 to total-1. With total 0 it is 0,
        // no band holds it, and None is returned.
        int lotery = Random.Range(0, total);

        print("Рандом выпал " + lotery + " из " + total);

        // распределяем интервалы
        if (lotery < nothing) { totalNoEvent = 0; return InteractiveEvents.None; }
        else
        {
            // Bands run None, Boxes, Cook, King, Madam, Snow, UFO, Walrus, each subtracted before
            // the next test. Example: None 2, Boxes 3, Cook 5, rest 0 gives total 10; a roll of 6
            // drops to 4 after None, to 1 after Boxes, and lands in Cook.
            lotery -= nothing;
            if (lotery < boxes) { totalBoxes = 0; return InteractiveEvents.Boxes; }
            else
            {
                lotery -= boxes;
                if (lotery < cook) { totalCook = 0; return InteractiveEvents.Cook; }
                else
                {
                    lotery -= cook;
                    if (lotery < king) { totalKing = 0; return InteractiveEvents.King; }
                    else
                    {
                        lotery -= king;
                        if (lotery < madam) { totalMadam = 0; return InteractiveEvents.Madam; }
                        else
                        {
                            lotery -= madam;
                            if (lotery < snow) { totalSnow = 0; return InteractiveEvents.Snow; }
                            else
                            {
                                lotery -= snow;
                                if (lotery < ufo) { totalUFO = 0; return InteractiveEvents.UFO; }
                                else
                                {
                                    lotery -= ufo;
                                    if (lotery < walrus) { totalWalrus = 0; return InteractiveEvents.Walrus; }
                                    else print("FindLuckyEvent до сюда не должен никогда доходить");
                                }
                            }
                        }
                    }
                }
            }
        }
        return InteractiveEvents.None;
    }
}
