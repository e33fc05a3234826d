/*
 * Runs a scripted tutorial level that walks the player through training and effect actions one
 * step at a time, using a single coroutine started from Start. Each step shows a secretary dialog
 * or an arrow, narrows which buttons may be pressed and which unit may be selected, then polls
 * game state until the expected result appears. The coroutine and Update share state through
 * fields: the coroutine writes enforcedSelection, interactableButtons and interactable, and Update
 * applies them every unpaused frame by re-selecting the unit and rewriting button interactability.
 * Start must run first, since it saves and zeroes willpower starvation that the coroutine later
 * restores.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EducationalSystem2 : MonoBehaviour
{
    /// <summary>
    /// Unit the current step is locked to; while set, Update re-selects it each unpaused frame, and
    /// loops that wait for a selection end once it is non-null.
    /// </summary>
    Employee enforcedSelection;
    /// <summary>
    /// Buttons kept enabled while interactable is false; null with interactable false means every
    /// button in the three panels is disabled.
    /// </summary>
    List<Button> interactableButtons;
    /// <summary>
    /// Training buttons left enabled in the training panel once interactable is true; assigned
    /// early in the coroutine, before interactable is first set to true.
    /// </summary>
    List<Button> interactableTrainingButtons;
    /// <summary>
    /// Defaults to false, so Update restricts buttons from the first frame; true switches Update to
    /// restricting only the training panel.
    /// </summary>
    bool interactable;
    /// <summary>
    /// WillPowerStarvation as it was when Start ran, restored by the coroutine after the three
    /// training steps.
    /// </summary>
    int initialWillPowerStarvation;
    /// <summary>
    /// Single shared arrow that is moved from button to button; WorldSpaceArrow is instead
    /// instantiated under each marked unit.
    /// </summary>
    public GameObject Arrow;
    public GameObject WorldSpaceArrow;
    public Button Shop;
    /// <summary>
    /// Set when the shop arrow is shown; HideArrowBeforeShoppingTime acts only while it is true.
    /// </summary>
    bool shoppingTime;

    /// <summary>
    /// Static backing field for Instance; Awake fills it only if it is still null, so a later
    /// instance leaves the first in place.
    /// </summary>
    static EducationalSystem2 educationalSystem;
    public static EducationalSystem2 Instance
    {
        get { return educationalSystem; }
    }

    /// <summary>
    /// Yield instructions kept in fields and reused on every wait; they use scaled time, so these
    /// waits stall while the game is paused.
    /// </summary>
    WaitForSeconds waitForSeconds_05 = new WaitForSeconds(0.5f);
    WaitForSeconds waitForSeconds_2 = new WaitForSeconds(2.0f);
    WaitForSeconds waitForSeconds_3 = new WaitForSeconds(3.0f);

    /// <summary>
    /// Units that already finished an effect step, excluded when a later step asks for another
    /// low-star unit.
    /// </summary>
    List<Employee> kickedUnits = new List<Employee>();

    void Awake()
    {
        if (educationalSystem == null)
        {
            educationalSystem = this;
        }
    }

    /// <summary>
    /// Sets every Button under parent to the given state, except buttons in exceptions, which get
    /// the opposite. A null parent or an empty result does nothing, and a null exceptions list
    /// treats every button alike.
    /// </summary>
    public void SetInteractableForChildButtonsWithExceptions(GameObject parent, List<Button> exceptions, bool interactable)
    {
        if (parent != null)
        {
            var btns = parent.GetComponentsInChildren<Button>();
            if (btns.Length > 0)
            {
                // GetComponentsInChildren includes a Button on parent itself and, by default,
                // skips inactive objects. The loop runs from the last index down to 0.
                for (int i = btns.Length; i-- > 0; )
                {
                    if (exceptions != null && exceptions.Contains(btns[i]))
                    {
                        // With interactable false and exceptions holding only SwitchMode,
                        // SwitchMode becomes enabled and every other button under parent is
                        // disabled.
                        btns[i].interactable = !interactable;
                    }
                    else
                    {
                        btns[i].interactable = interactable;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the shared arrow to a world position and resets its scale, undoing the flip set by
    /// ShowArrowUpsideDownAt.
    /// </summary>
    public void ShowArrowAt(Vector3 targetPos)
    {
        Arrow.SetActive(true);
        Arrow.transform.position = targetPos;
        Arrow.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// A Y scale of -1 mirrors the arrow vertically.
    /// </summary>
    public void ShowArrowUpsideDownAt(Vector3 targetPos)
    {
        Arrow.SetActive(true);
        Arrow.transform.position = targetPos;
        Arrow.transform.localScale = new Vector3(1, -1, 1);
    }

    public void HideArrow()
    {
        Arrow.SetActive(false);
    }

    /// <summary>
    /// Has an effect only after the shop step has set shoppingTime, and clears the flag so that
    /// later calls do nothing.
    /// </summary>
    public void HideArrowBeforeShoppingTime()
    {
        if (shoppingTime)
        {
            shoppingTime = false;
            Arrow.SetActive(false);
        }
    }

    /// <summary>
    /// Tutorial script. Each step enables one button, points the arrow at it, then polls a counter,
    /// mode flag or unit value until the action is seen. Most waits have no timeout, so a step
    /// whose condition never comes true holds the tutorial there.
    /// </summary>
    IEnumerator mainCoroutine()
    {
        yield return waitForSeconds_2;

        // This guarantees at least one Thunder charge so the premium step later can be completed.
        // It is skipped when there is no progress data, and the later step then lets the wait pass.
        if (GameProgress.Instance.Data != null && GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Thunder) == 0) {
            GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Thunder, 1);
            GameLoop.Instance.ActionsUIController.EffectsController.UpdateThunderBtn();
        }

        // The value of Castle.Capacity divided by 200 is appended below the message, followed by a
        // TextMesh Pro inline sprite tag.
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                          GameLoop.Instance.ML.GetStringEx("First_Message_Level2")
                                          + "\n\n" + GameLoop.Instance.Castle.Capacity / 200
                                          + "      <sprite=2>",
                                          GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                          true, null);

        yield return waitForSeconds_2;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                          GameLoop.Instance.ML.GetStringEx("EducationalLevel2_Secretary1"),
                                          GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                          true, null);

        yield return waitForSeconds_05;

        // Pinguine markieren
        Instantiate(WorldSpaceArrow, GameLoop.Instance.Units[0].SpriteHandler.UnitObj.transform);
        Instantiate(WorldSpaceArrow, GameLoop.Instance.Units[1].SpriteHandler.UnitObj.transform);
        Instantiate(WorldSpaceArrow, GameLoop.Instance.Units[2].SpriteHandler.UnitObj.transform);

        GameLoop.Instance.QuestPassed = true;
        GameLoop.Instance.Tutorial2QuestPassed = true;

        // Buttons noch nicht interactable
        interactable = false;

        GameLoop.Instance.UnitsCanBeSelected = true;

        // Stored now, but only applied by Update once interactable becomes true.
        interactableTrainingButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.IceCrusherButton,
                                                           GameLoop.Instance.ActionsUIController.TrainingController.IceCutterButton,
                                                           GameLoop.Instance.ActionsUIController.TrainingController.BuilderButton
                                                         };

        yield return waitForSeconds_05;

        GameLoop.Instance.UnitsCanBeSelected = true;
        // Handed to GameLoop together with the polling loop below, which clears any selection that
        // is not a Cook.
        GameLoop.Instance.AcceptableSelectionType = typeof(Cook);

        // wir warten hier auf falsche Selektion (ungültige Selektion)
        while (enforcedSelection == null)
        {
            // A Cook selection ends the loop without a yield. No selection or a non-Cook is
            // cleared, and polling resumes after the next wait.
            Employee currentEmployee = GameLoop.Instance.GetSelectedEmployee();
            if (currentEmployee is Cook)
            {
                enforcedSelection = GameLoop.Instance.SelectedEmployee;

                // Unity adds "(Clone)" to instantiated object names, so this finds a child created
                // from a prefab named ArrowCanvas; if there is none, nothing is destroyed.
                Transform arrowTransform = enforcedSelection.SpriteHandler.UnitObj.transform.Find("ArrowCanvas(Clone)");
                if (arrowTransform != null)
                {
                    Destroy(arrowTransform.gameObject);
                }
            }
            else
            {
                GameLoop.Instance.ClearSelection();

                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        // Locks selection while the Cook stays selected through Update.
        GameLoop.Instance.UnitsCanBeSelected = false;

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.SwitchMode };
        yield return waitForSeconds_05;

        // Only SwitchMode is enabled; the loop below waits for the controller to enter training
        // mode.
        ShowArrowAt(GameLoop.Instance.ActionsUIController.SwitchMode.transform.position);

        // wir warten bis der Switch auf Training geklickt wurde
        while (!GameLoop.Instance.ActionsUIController.TrainingMode)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.IceCrusherButton };

        // The step completes only when totalIceDealers leaves 0, not when the button is clicked.
        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.IceCrusherButton.transform.position);

        // wir warten bis die Training angeklickt wurde
        while (GameLoop.Instance.totalIceDealers == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        HideArrow();

        // With the list null and interactable still false, Update disables every panel button
        // until the next step sets a new list.
        interactableButtons = null;
        enforcedSelection = null;
        GameLoop.Instance.UnitsCanBeSelected = true;

        yield return waitForSeconds_05;

        // wir warten hier auf falsche Selektion (ungültige Selektion)
        while (enforcedSelection == null)
        {
            Employee currentEmployee = GameLoop.Instance.GetSelectedEmployee();
            if (currentEmployee is Cook)
            {
                enforcedSelection = GameLoop.Instance.SelectedEmployee;

                Transform arrowTransform = enforcedSelection.SpriteHandler.UnitObj.transform.Find("ArrowCanvas(Clone)");
                if (arrowTransform != null)
                {
                    Destroy(arrowTransform.gameObject);
                }
            }
            else
            {
                GameLoop.Instance.ClearSelection();

                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        GameLoop.Instance.UnitsCanBeSelected = false;

        // Same pattern as the first training step, now using IceCutterButton and waiting on
        // totalIceHandlers.
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.IceCutterButton };

        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.IceCutterButton.transform.position);

        // wir warten bis die Training angeklickt wurde
        while (GameLoop.Instance.totalIceHandlers == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        HideArrow();

        interactableButtons = null;
        enforcedSelection = null;

        yield return waitForSeconds_05;
        GameLoop.Instance.UnitsCanBeSelected = true;

        // wir warten hier auf falsche Selektion (ungültige Selektion)
        while (enforcedSelection == null)
        {
            Employee currentEmployee = GameLoop.Instance.GetSelectedEmployee();
            if (currentEmployee is Cook)
            {
                enforcedSelection = GameLoop.Instance.SelectedEmployee;

                Transform arrowTransform = enforcedSelection.SpriteHandler.UnitObj.transform.Find("ArrowCanvas(Clone)");
                if (arrowTransform != null)
                {
                    Destroy(arrowTransform.gameObject);
                }
            }
            else
            {
                GameLoop.Instance.ClearSelection();

                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        GameLoop.Instance.UnitsCanBeSelected = false;

        // Third round with BuilderButton, waiting on totalBuilders; training mode is not toggled
        // again between rounds.
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.BuilderButton };

        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.BuilderButton.transform.position);

        // wir warten bis die Training angeklickt wurde
        while (GameLoop.Instance.totalBuilders == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        HideArrow();
        interactableButtons = null;

        enforcedSelection = null;

        yield return waitForSeconds_05;

        // Fähigkeitseinbußen wieder reaktivieren
        GameLoop.Instance.Balance.WillPowerStarvation = initialWillPowerStarvation;
        // Restores the starvation saved in Start to Balance and to each unit. WillPower is reset
        // to Balance.WillPower, whereas Start used MaxWillPower.
        for (int i = GameLoop.Instance.Units.Count; i-- > 0;)
        {
            GameLoop.Instance.Units[i].WillPowerStarvation = GameLoop.Instance.Balance.WillPowerStarvation;
            GameLoop.Instance.Units[i].WillPower = GameLoop.Instance.Balance.WillPower;
        }

        // All three training buttons are enabled at once and any unit type may now be selected.
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.IceCrusherButton,
                                                   GameLoop.Instance.ActionsUIController.TrainingController.IceCutterButton,
                                                   GameLoop.Instance.ActionsUIController.TrainingController.BuilderButton
                                                 };
        GameLoop.Instance.UnitsCanBeSelected = true;
        GameLoop.Instance.AcceptableSelectionType = null;

        yield return waitForSeconds_2;

        // Checks every half second for any unit with Stars at 3 or below; with an empty Units list
        // this never ends.
        bool penguinIsTired = false;
        while (!penguinIsTired)
        {
            for (int i = GameLoop.Instance.Units.Count; i-- > 0; )
            {
                if (GameLoop.Instance.Units[i].Stars <= 3)
                {
                    penguinIsTired = true;
                    break;
                }
            }

            yield return waitForSeconds_05;
        }

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                          GameLoop.Instance.ML.GetStringEx("EducationalLevel2_Secretary2"),
                                          GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                          true, null);

        while (enforcedSelection == null)
        {
            // Only a unit with Stars at 3 or below is accepted; any other selection is cleared
            // each poll.
            if (GameLoop.Instance.GetSelectedEmployee() != null && GameLoop.Instance.GetSelectedEmployee().Stars <= 3)
            {
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                GameLoop.Instance.ClearSelection();

                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        // Buttons noch nicht interactable
        interactable = false;
        GameLoop.Instance.UnitsCanBeSelected = false;

        // Only SwitchMode is enabled; the loop below waits until training mode is left again.
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.SwitchMode };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.SwitchMode.transform.position);

        // wir warten hier bis Buttons freigeschaltet werden
        while (GameLoop.Instance.ActionsUIController.TrainingMode)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        // dann Kalter Kaffee
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.EffectsController.CoffeeBtn };
        // The step ends when the locked unit's Stars rise above 3, not when the coffee button is
        // pressed.
        ShowArrowAt(GameLoop.Instance.ActionsUIController.EffectsController.CoffeeBtn.transform.position);

        // wir warten bis die muffigen Pinguin rausgeschmissen wird
        while (enforcedSelection.Stars <= 3)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        // Recorded so the following selection steps cannot choose this unit again.
        kickedUnits.Add(enforcedSelection);
        HideArrow();
        GameLoop.Instance.ClearSelection();
        enforcedSelection = null;

        // Buttons wieder interactable
        GameLoop.Instance.UnitsCanBeSelected = true;
        interactableButtons = null;

        yield return waitForSeconds_2;
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                          GameLoop.Instance.ML.GetStringEx("EducationalLevel2_Secretary3"),
                                          GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                          true, null);

        while (enforcedSelection == null)
        {
            // Needs a unit that is at 3 stars or below and not already in kickedUnits; otherwise
            // the selection is cleared.
            if (GameLoop.Instance.GetSelectedEmployee() != null
                && GameLoop.Instance.GetSelectedEmployee().Stars <= 3
                && !kickedUnits.Contains(GameLoop.Instance.SelectedEmployee))
            {
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                GameLoop.Instance.ClearSelection();

                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        // Buttons noch nicht interactable
        interactable = false;
        GameLoop.Instance.UnitsCanBeSelected = false;

        // dann Herumschreien
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.EffectsController.YellBtn };
        // Yell step: only YellBtn is enabled, and the step completes when this unit's Stars exceed
        // 3.
        ShowArrowAt(GameLoop.Instance.ActionsUIController.EffectsController.YellBtn.transform.position);

        // wir warten bis der muffigen Pinguin rausgeschmissen wird
        while (enforcedSelection.Stars <= 3)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        kickedUnits.Add(enforcedSelection);
        HideArrow();
        GameLoop.Instance.ClearSelection();
        enforcedSelection = null;

        // Buttons wieder interactable
        GameLoop.Instance.UnitsCanBeSelected = true;
        interactableButtons = null;

        yield return waitForSeconds_2;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                          GameLoop.Instance.ML.GetStringEx("EducationalLevel2_Secretary4"),
                                          GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                          true, null);

        while(enforcedSelection == null)
        {
            if (GameLoop.Instance.GetSelectedEmployee() != null
                && GameLoop.Instance.GetSelectedEmployee().Stars <= 3
                && !kickedUnits.Contains(GameLoop.Instance.SelectedEmployee))
            {
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                GameLoop.Instance.ClearSelection();

                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        // Buttons noch nicht interactable
        interactable = false;
        GameLoop.Instance.UnitsCanBeSelected = false;

        // dann Herumschreien
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.EffectsController.YellBtn };
        // Second yell step, repeating the previous one for another unit not yet in kickedUnits.
        ShowArrowAt(GameLoop.Instance.ActionsUIController.EffectsController.YellBtn.transform.position);

        // wir warten bis der muffigen Pinguin rausgeschmissen wird
        while (enforcedSelection.Stars <= 3)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        kickedUnits.Add(enforcedSelection);
        // Gives the unit a Fury of 2 if it has none, so the candy step below has a fury to wait
        // out instead of passing at once.
        if (enforcedSelection.Fury == 0)
        {
            enforcedSelection.Fury = 2;
        }

        HideArrow();

        yield return waitForSeconds_2;
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                          GameLoop.Instance.ML.GetStringEx("EducationalLevel2_Secretary5"),
                                          GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                          true, null);
        yield return waitForSeconds_05;

        // nun Zuckerchen...
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.EffectsController.CandyBtn };

        // enforcedSelection is still set here, so Update keeps this unit selected throughout the
        // candy step.
        ShowArrowAt(GameLoop.Instance.ActionsUIController.EffectsController.CandyBtn.transform.position);

        yield return waitForSeconds_05;

        // wir warten bis der Wutanfall abklingt
        while (enforcedSelection.Fury > 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        HideArrow();
        enforcedSelection = null;

        // Buttons wieder interactable
        GameLoop.Instance.UnitsCanBeSelected = true;
        // From here Update writes only the training panel, enabling the three training buttons
        // there, and no longer touches the action or effects panels.
        interactable = true;

        yield return waitForSeconds_2;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                          GameLoop.Instance.ML.GetStringEx("EducationalLevel2_Secretary6"),
                                          GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                          true, null);

        // One minute of free play before the next dialog.
        yield return new WaitForSeconds(60.0f);

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                          GameLoop.Instance.ML.GetStringEx("EducationalLevel2_Secretary7"),
                                          GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                          true, null);

        while (enforcedSelection == null)
        {
            // Any unit is accepted; when nothing is selected, ClearSelection is still called
            // before waiting.
            if (GameLoop.Instance.GetSelectedEmployee() != null)
            {
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                GameLoop.Instance.ClearSelection();

                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        GameLoop.Instance.UnitsCanBeSelected = false;
        interactable = false;

        // Only ThunderBtn is enabled; the loop below is driven by the Thunder count, not by the
        // click.
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.EffectsController.ThunderBtn };

        ShowArrowAt(GameLoop.Instance.ActionsUIController.EffectsController.ThunderBtn.transform.position);

        // The current count is kept so that using Thunder shows up as a change. Without progress
        // data there is no count, and the step passes at once.
        var thunderQuantity = GameProgress.Instance.Data != null ? GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Thunder) : 0;
        var updatedThunderQuantity = thunderQuantity;

        while (GameProgress.Instance.Data != null && updatedThunderQuantity == thunderQuantity)
        {
            updatedThunderQuantity = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Thunder);

            yield return waitForSeconds_05;
        }

        enforcedSelection = null;
        HideArrow();

        GameLoop.Instance.UnitsCanBeSelected = true;
        interactable = true;

        yield return waitForSeconds_2;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                          GameLoop.Instance.ML.GetStringEx("EducationalLevel2_Secretary8"),
                                          GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                          true, null);

        yield return waitForSeconds_05;

        // Flipped arrow over the Shop button; shoppingTime lets HideArrowBeforeShoppingTime remove
        // it before the 10 seconds are up.
        ShowArrowUpsideDownAt(Shop.transform.position);

        shoppingTime = true;
        
        yield return new WaitForSeconds(10.0f);

        // HideArrow does not clear shoppingTime, so a later HideArrowBeforeShoppingTime call still
        // passes its check once.
        HideArrow();

        yield return null;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Replaces the list built by the field initializer.
        kickedUnits = new List<Employee>();

        // Saves the current starvation, then zeroes it and fills every unit's willpower, so
        // willpower does not run down during the guided training steps.
        initialWillPowerStarvation = GameLoop.Instance.Balance.WillPowerStarvation;
        GameLoop.Instance.Balance.WillPowerStarvation = 0;
        for (int i = GameLoop.Instance.Units.Count; i-- > 0;)
        {
            GameLoop.Instance.Units[i].WillPowerStarvation = 0;
            GameLoop.Instance.Units[i].WillPower = GameLoop.Instance.Balance.MaxWillPower;
        }
        
        // The coroutine runs synchronously up to its first 2-second wait, so selection is disabled
        // here before any step depends on it.
        StartCoroutine(mainCoroutine());
        GameLoop.Instance.UnitsCanBeSelected = false;
    }

    // Update is called once per frame
    void Update()
    {
        // While time is paused, neither selection nor buttons are enforced.
        if (Time.timeScale > 0.0f)
        {
            if (enforcedSelection != null)
            {
                // Re-selecting every frame undoes any selection change the player makes while a
                // step is locked to a unit.
                GameLoop.Instance.SelectEmployee(enforcedSelection);
            }

            // Checks run in order: a list with interactable false enables only the listed buttons
            // in all three panels, no list disables them all, and interactable true reaches the
            // last branch.
            if (interactableButtons != null && !interactable)
            {
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.gameObject, interactableButtons, interactable);
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.EffectsController.gameObject, interactableButtons, interactable);
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.TrainingController.gameObject, interactableButtons, interactable);
            }
            else if (!interactable)
            {
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.gameObject, null, interactable);
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.EffectsController.gameObject, null, interactable);
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.TrainingController.gameObject, null, interactable);
            }
            else
            {
                // Passing false with the training list as exceptions disables the training panel
                // buttons except IceCrusher, IceCutter and Builder, which become enabled.
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.TrainingController.gameObject, interactableTrainingButtons, false);
            }
        }
    }
}
