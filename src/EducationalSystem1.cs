using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EducationalSystem1 : MonoBehaviour
{
    /// <summary>
    /// Employee that Update re-selects through GameLoop on every unpaused frame while it is
    /// non-null, so the player's selection stays pinned to the unit the current tutorial step is
    /// about; setting it to null releases the pin, and ClearSelection is called after that.
    /// </summary>
    private Employee enforcedSelection;
    /// <summary>
    /// Buttons left enabled while every other button in the action panels is disabled; null means
    /// no exceptions, so Update disables all buttons in those panels instead.
    /// </summary>
    private List<Button> interactableButtons;
    /// <summary>
    /// Chooses which branch Update takes; while false, Update keeps re-applying the disabled state
    /// to the panel buttons every frame, so any button enabled elsewhere is switched back off on
    /// the next unpaused frame.
    /// </summary>
    private bool interactable;

    public GameObject Arrow;
    public GameObject WorldSpaceArrow;
    public Button FastForward;
    public GameObject ConstructionProgress;

    /// <summary>
    /// Cached waits are reused by every yield in the coroutine instead of allocating a new
    /// WaitForSeconds at each step.
    /// </summary>
    private WaitForSeconds waitForSeconds_05 = new WaitForSeconds(0.5f);
    private WaitForSeconds waitForSeconds_2 = new WaitForSeconds(2.0f);
    private WaitForSeconds waitForSeconds_3 = new WaitForSeconds(3.0f);

    /// <summary>
    /// Backing field for Instance; Awake sets it only when it is still null, so the first instance
    /// to wake stays registered and later instances are ignored but not destroyed.
    /// </summary>
    private static EducationalSystem1 educationalSystem;
    public static EducationalSystem1 Instance { get { return educationalSystem; } }

    private List<Employee> kickedUnits = new List<Employee>();

    /// <summary>
    /// Registers this component as the shared instance if none is registered yet.
    /// </summary>
    private void Awake()
    {
        if (educationalSystem == null)
        {
            educationalSystem = this;
        }
    }

    /// <summary>
    /// Sets every Button under parent to the interactable value, except buttons in exceptions,
    /// which get the opposite value; for example, with interactable false and exceptions holding
    /// SwitchMode, SwitchMode is enabled and all its siblings are disabled. A null parent does
    /// nothing, and a null exceptions list applies the value to all buttons.
    /// </summary>
    public void SetInteractableForChildButtonsWithExceptions(GameObject parent, List<Button> exceptions, bool interactable)
    {
        if (parent != null)
        {
            // GetComponentsInChildren includes the parent itself and, with no argument, only
            // active objects, so buttons on hidden children keep their current state.
            Button[] buttons = parent.GetComponentsInChildren<Button>();
            if (buttons.Length > 0)
            {
                // Walks the array from the last index down to 0; each button is set independently,
                // so the order does not change the result.
                for (int i = buttons.Length; i-- > 0;)
                {
                    if (exceptions != null && exceptions.Contains(buttons[i]))
                    {
                        buttons[i].interactable = !interactable;
                    }
                    else
                    {
                        buttons[i].interactable = interactable;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the on-screen arrow to the target and resets its scale to one, which undoes a flip
    /// left by ShowArrowUpsideDownAt.
    /// </summary>
    public void ShowArrowAt(Vector3 targetPos)
    {
        Arrow.SetActive(true);
        Arrow.transform.position = targetPos;
        Arrow.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Same as ShowArrowAt, but the y scale of -1 mirrors the arrow vertically so it points the
    /// other way.
    /// </summary>
    public void ShowArrowUpsideDownAt(Vector3 targetPos)
    {
        Arrow.SetActive(true);
        Arrow.transform.position = targetPos;
        Arrow.transform.localScale = new Vector3(1, -1, 1);
    }

    /// <summary>
    /// Only deactivates the arrow; its position and scale stay as they were until the next Show
    /// call.
    /// </summary>
    public void HideArrow()
    {
        Arrow.SetActive(false);
    }

    /// <summary>
    /// Scripted tutorial that runs once from Start and moves through its steps in strict order.
    /// Each step shows a secretary dialog, points the arrow at a unit or button, and then polls
    /// GameLoop state every WaitForSeconds_0015 until the player has done the expected action. The
    /// coroutine drives Update by setting enforcedSelection, interactableButtons and interactable,
    /// and it drives GameLoop by setting UnitsCanBeSelected and AcceptableSelectionType.
    /// </summary>
    IEnumerator mainCoroutine()
    {
        yield return waitForSeconds_2;

        // The number appended to the first message is the castle capacity divided by 200; for
        // example, a capacity of 1000 shows 5 next to the sprite.
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("First_Message_Level1") + "\n\n" +
            (GameLoop.Instance.Castle.Capacity / 200) + "      <sprite=2>", GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_2;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary1"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        // Assumes Units already holds at least one employee when the level starts; an empty list
        // throws here.
        Employee firstEmployee = GameLoop.Instance.Units[0];
        // The camera target is the unit's navigation destination pushed 4 units along +z, so a
        // destination of (3,0,10) becomes (3,0,14); the same offset is used every time the camera
        // is moved to a new unit.
        Vector3 cameraGoal = firstEmployee.SpriteHandler.NavMeshAgent.destination;
        cameraGoal += Vector3.forward * 4;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);
        // The world-space marker is parented to the unit's object so it follows the unit; it is
        // destroyed once the unit is selected.
        GameObject worldSpaceArrowInstance = Instantiate(WorldSpaceArrow, firstEmployee.SpriteHandler.UnitObj.transform);

        // Keeps Update in the button-locking branches for the rest of the tutorial.
        interactable = false;

        yield return waitForSeconds_05;

        // AcceptableSelectionType is set to Builder here, and the loop below also checks the type
        // itself, so only a Builder selection ends the wait.
        GameLoop.Instance.UnitsCanBeSelected = true;
        GameLoop.Instance.AcceptableSelectionType = typeof(Builder);

        // Polls until a Builder is selected; the branch that sets enforcedSelection does not
        // yield, so the loop exits in the same frame the selection is seen.
        while (enforcedSelection == null)
        {
            if (GameLoop.Instance.GetSelectedEmployee() is Builder)
            {
                Destroy(worldSpaceArrowInstance);
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary2"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        // Only the mode switch stays clickable; Update disables every other button in the three
        // panels each frame.
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.SwitchMode };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.SwitchMode.transform.position);

        // Waits until the player has switched the actions panel into training mode.
        while (!GameLoop.Instance.ActionsUIController.TrainingMode)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        // Swaps the single allowed button to the cook option once training mode is on.
        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.CookButton };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.CookButton.transform.position);

        // Ends when GameLoop counts at least one cook, meaning the training has been done.
        while (GameLoop.Instance.totalCooks == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        // Re-reads slot 0 after training, so the reference used from here on is whatever unit sits
        // first in Units at this point, not the instance fetched earlier.
        firstEmployee = GameLoop.Instance.Units[0];

        HideArrow();
        // Null exceptions with interactable false makes Update disable every panel button while
        // the new unit works.
        interactableButtons = null;
        enforcedSelection = firstEmployee;
        GameLoop.Instance.AcceptableSelectionType = null;

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary3"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        ShowArrowAt(FastForward.transform.position);

        // Both conditions must hold together: food in storage must be above zero and the unit must
        // be standing at the storage, so food that arrives before the unit gets back does not end
        // the step.
        while (GameLoop.Instance.Storage.Food == 0 || !firstEmployee.SpriteHandler.CurrentlyAt(LogicalDestinations.Storage))
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        HideArrow();
        interactableButtons = null;
        enforcedSelection = null;

        // The pin is dropped before the selection is cleared; otherwise Update would re-select the
        // unit on the next frame.
        GameLoop.Instance.ClearSelection();
        GameLoop.Instance.AcceptableSelectionType = typeof(Builder);

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary4"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        // Spawns a second Builder at castle position index 2; the tutorial then moves the camera
        // to it and waits for it to be selected, as with the first unit.
        Employee secondEmployee = GameLoop.Instance.UpgradeSystem.AddUnit(typeof(Builder), GameLoop.Instance.Castle.Positions[2].ToVector3());

        yield return waitForSeconds_2;

        cameraGoal = secondEmployee.SpriteHandler.NavMeshAgent.destination;
        cameraGoal += Vector3.forward * 4;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);
        worldSpaceArrowInstance = Instantiate(WorldSpaceArrow, secondEmployee.SpriteHandler.UnitObj.transform);

        yield return waitForSeconds_05;

        while (enforcedSelection == null)
        {
            if (GameLoop.Instance.GetSelectedEmployee() is Builder)
            {
                Destroy(worldSpaceArrowInstance);
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        yield return waitForSeconds_05;

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.FisherButton };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.FisherButton.transform.position);

        // Interactable buttons stay limited to the fisher option until at least one fisher exists.
        while (GameLoop.Instance.totalFishers == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        HideArrow();

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary5"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        // Searches Units from the end and pins the last Fisher found; if none is found,
        // enforcedSelection stays as it was.
        for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
        {
            if (GameLoop.Instance.Units[i] is Fisher)
            {
                secondEmployee = GameLoop.Instance.Units[i];
                enforcedSelection = secondEmployee;
                break;
            }
        }

        // Waits for the first fish to reach storage while the fisher stays selected.
        while (GameLoop.Instance.Storage.Fish == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        interactableButtons = null;
        enforcedSelection = null;

        GameLoop.Instance.ClearSelection();

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary6"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        // Waits until food stock reaches at least 200; 199 still waits.
        while (GameLoop.Instance.Storage.Food < 200)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        interactableButtons = null;
        enforcedSelection = null;

        GameLoop.Instance.ClearSelection();
        GameLoop.Instance.AcceptableSelectionType = null;

        // Both tutorial units are destroyed before the next phase spawns new ones; the second
        // argument is passed as true in both calls.
        GameLoop.Instance.DestroyUnit(firstEmployee, true);
        GameLoop.Instance.DestroyUnit(secondEmployee, true);

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary7"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        // A fresh Builder at castle position 0 replaces the destroyed one, and the same
        // select-then-train steps repeat for the vendor role.
        firstEmployee = GameLoop.Instance.UpgradeSystem.AddUnit(typeof(Builder), GameLoop.Instance.Castle.Positions[0].ToVector3());

        yield return waitForSeconds_2;

        cameraGoal = firstEmployee.SpriteHandler.NavMeshAgent.destination;
        cameraGoal += Vector3.forward * 4;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);
        worldSpaceArrowInstance = Instantiate(WorldSpaceArrow, firstEmployee.SpriteHandler.UnitObj.transform);

        interactable = false;

        yield return waitForSeconds_05;

        GameLoop.Instance.UnitsCanBeSelected = true;
        GameLoop.Instance.AcceptableSelectionType = typeof(Builder);

        while (enforcedSelection == null)
        {
            if (GameLoop.Instance.GetSelectedEmployee() is Builder)
            {
                Destroy(worldSpaceArrowInstance);
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        yield return waitForSeconds_05;

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.SwitchMode };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.SwitchMode.transform.position);

        while (!GameLoop.Instance.ActionsUIController.TrainingMode)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.VendorButton };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.VendorButton.transform.position);

        while (GameLoop.Instance.totalVendors == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        firstEmployee = GameLoop.Instance.Units[0];

        HideArrow();
        interactableButtons = null;
        enforcedSelection = firstEmployee;
        // Restricts selection to Vendor while the trained unit is pinned.
        GameLoop.Instance.AcceptableSelectionType = typeof(Vendor);

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary8"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        // Ends as soon as any cash is in storage.
        while (GameLoop.Instance.Storage.Cash == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary9"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        enforcedSelection = null;
        GameLoop.Instance.ClearSelection();
        GameLoop.Instance.AcceptableSelectionType = typeof(Builder);

        // Spawns another Builder at castle position 4 for the star catcher step.
        secondEmployee = GameLoop.Instance.UpgradeSystem.AddUnit(typeof(Builder), GameLoop.Instance.Castle.Positions[4].ToVector3());

        yield return waitForSeconds_2;

        cameraGoal = secondEmployee.SpriteHandler.NavMeshAgent.destination;
        cameraGoal += Vector3.forward * 4;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);
        worldSpaceArrowInstance = Instantiate(WorldSpaceArrow, secondEmployee.SpriteHandler.UnitObj.transform);

        yield return waitForSeconds_05;

        while (enforcedSelection == null)
        {
            if (GameLoop.Instance.GetSelectedEmployee() is Builder)
            {
                Destroy(worldSpaceArrowInstance);
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        yield return waitForSeconds_05;

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.StarCatcherButton };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.StarCatcherButton.transform.position);

        while (GameLoop.Instance.totalMeteoriteCatchers == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        HideArrow();

        interactableButtons = null;

        // The type check and the backward search below both target MeteoriteCatcher, so the newest
        // catcher in Units becomes the pinned unit.
        GameLoop.Instance.AcceptableSelectionType = typeof(MeteoriteCatcher);

        for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
        {
            if (GameLoop.Instance.Units[i] is MeteoriteCatcher)
            {
                secondEmployee = GameLoop.Instance.Units[i];
                enforcedSelection = secondEmployee;
                break;
            }
        }

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary10"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        while (GameLoop.Instance.Storage.Meteorites == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        interactableButtons = null;
        enforcedSelection = null;

        GameLoop.Instance.AcceptableSelectionType = null;
        GameLoop.Instance.ClearSelection();

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary11"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        // Requires both stocks to be at least 200; reaching only one of them keeps waiting.
        while (GameLoop.Instance.Storage.Food < 200 || GameLoop.Instance.Storage.Cash < 200)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        GameLoop.Instance.DestroyUnit(firstEmployee, true);
        GameLoop.Instance.DestroyUnit(secondEmployee, true);

        yield return waitForSeconds_05;

        // The dialog is shown with false and a callback that calls Resume, and Pause runs right
        // after; the game stays paused until that dialog's callback fires.
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary12"), GameLoop.Instance.ML.GetStringEx("Common_OK"), false, () => { GameLoop.Instance.Resume(); });
        GameLoop.Instance.Pause();

        // Both ice stocks start at 100 here, so the later waits on IceCubes and Ice only block if
        // the stock has dropped below 100 by the time they run.
        GameLoop.Instance.Storage.IceCubes = 100;
        GameLoop.Instance.Storage.Ice = 100;

        // Spawns a Cook at storage position 1; a third Cook is spawned at the same position later
        // in the sequence.
        firstEmployee = GameLoop.Instance.UpgradeSystem.AddUnit(typeof(Cook), GameLoop.Instance.Storage.Positions[1].ToVector3());

        yield return waitForSeconds_05;

        // The arrow is flipped to point at the construction progress display for 3 seconds.
        ShowArrowUpsideDownAt(ConstructionProgress.transform.position);

        // WaitForSeconds counts scaled time, so if pausing stops the time scale, this wait only
        // runs out after the game is resumed.
        yield return waitForSeconds_3;

        HideArrow();

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary13"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        cameraGoal = firstEmployee.SpriteHandler.NavMeshAgent.destination;
        cameraGoal += Vector3.forward * 4;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);
        worldSpaceArrowInstance = Instantiate(WorldSpaceArrow, firstEmployee.SpriteHandler.UnitObj.transform);

        interactable = false;

        yield return waitForSeconds_05;

        GameLoop.Instance.UnitsCanBeSelected = true;
        GameLoop.Instance.AcceptableSelectionType = typeof(Cook);

        while (enforcedSelection == null)
        {
            if (GameLoop.Instance.GetSelectedEmployee() is Cook)
            {
                Destroy(worldSpaceArrowInstance);
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary14"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.SwitchMode };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.SwitchMode.transform.position);

        while (!GameLoop.Instance.ActionsUIController.TrainingMode)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.BuilderButton };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.BuilderButton.transform.position);

        while (GameLoop.Instance.totalBuilders == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        // Takes slot 0 again after the builder is trained and pins it for the construction step.
        firstEmployee = GameLoop.Instance.Units[0];

        HideArrow();

        interactableButtons = null;

        enforcedSelection = firstEmployee;

        GameLoop.Instance.AcceptableSelectionType = typeof(Builder);

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary15"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        // Waits until the castle's Prebuilt value reaches at least 100.
        while (GameLoop.Instance.Castle.Prebuilt < 100)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        enforcedSelection = null;

        GameLoop.Instance.ClearSelection();

        // Selection is limited to Cook before the next Cook is spawned, so the player's next pick
        // must be that type.
        GameLoop.Instance.AcceptableSelectionType = typeof(Cook);

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary16"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        // Unlike the Builder spawns, this one waits only half a second before moving the camera.
        secondEmployee = GameLoop.Instance.UpgradeSystem.AddUnit(typeof(Cook), GameLoop.Instance.Storage.Positions[2].ToVector3());

        yield return waitForSeconds_05;

        cameraGoal = secondEmployee.SpriteHandler.NavMeshAgent.destination;
        cameraGoal += Vector3.forward * 4;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);
        worldSpaceArrowInstance = Instantiate(WorldSpaceArrow, secondEmployee.SpriteHandler.UnitObj.transform);

        // Repeats the type restriction right before the selection loop, which also checks for Cook
        // itself.
        GameLoop.Instance.AcceptableSelectionType = typeof(Cook);

        while (enforcedSelection == null)
        {
            if (GameLoop.Instance.GetSelectedEmployee() is Cook)
            {
                Destroy(worldSpaceArrowInstance);
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary17"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.IceCutterButton };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.IceCutterButton.transform.position);

        while (GameLoop.Instance.totalIceHandlers == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        // Pins the unit in slot 1 of Units after the ice cutter training, so it assumes Units
        // holds at least two employees.
        secondEmployee = GameLoop.Instance.Units[1];
        HideArrow();
        interactableButtons = null;
        enforcedSelection = secondEmployee;

        GameLoop.Instance.AcceptableSelectionType = typeof(IceHandler);

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary18"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        // Waits while IceCubes is below 100; a value of exactly 100 ends the step.
        while (GameLoop.Instance.Storage.IceCubes < 100)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        enforcedSelection = null;

        GameLoop.Instance.ClearSelection();

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary19"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        // Third Cook at storage position 1, used for the ice crusher training.
        Employee thirdEmployee = GameLoop.Instance.UpgradeSystem.AddUnit(typeof(Cook), GameLoop.Instance.Storage.Positions[1].ToVector3());

        yield return waitForSeconds_05;

        cameraGoal = thirdEmployee.SpriteHandler.NavMeshAgent.destination;
        cameraGoal += Vector3.forward * 4;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);
        worldSpaceArrowInstance = Instantiate(WorldSpaceArrow, thirdEmployee.SpriteHandler.UnitObj.transform);

        GameLoop.Instance.AcceptableSelectionType = typeof(Cook);

        while (enforcedSelection == null)
        {
            if (GameLoop.Instance.GetSelectedEmployee() is Cook)
            {
                Destroy(worldSpaceArrowInstance);
                enforcedSelection = GameLoop.Instance.SelectedEmployee;
            }
            else
            {
                yield return GameLoop.Instance.WaitForSeconds_0015;
            }
        }

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary20"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return waitForSeconds_05;

        interactableButtons = new List<Button>() { GameLoop.Instance.ActionsUIController.TrainingController.IceCrusherButton };
        ShowArrowAt(GameLoop.Instance.ActionsUIController.TrainingController.IceCrusherButton.transform.position);

        while (GameLoop.Instance.totalIceDealers == 0)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        // Pins slot 2, so Units must hold at least three employees here.
        thirdEmployee = GameLoop.Instance.Units[2];
        HideArrow();
        interactableButtons = null;
        enforcedSelection = thirdEmployee;

        GameLoop.Instance.AcceptableSelectionType = typeof(IceDealer);

        yield return waitForSeconds_05;

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel1_Secretary21"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        while (GameLoop.Instance.Storage.Ice < 100)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        enforcedSelection = null;

        GameLoop.Instance.ClearSelection();

        // Turns unit selection back off at the end, matching the state Start sets before the first
        // step.
        GameLoop.Instance.UnitsCanBeSelected = false;

        // Waits one frame before the coroutine ends.
        yield return null;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The coroutine runs synchronously until its first yield, so this starts the first
        // 2-second wait before the next line runs.
        StartCoroutine(mainCoroutine());
        // Set after StartCoroutine, but still before any code in the coroutine turns selection on,
        // because that happens only after several waits.
        GameLoop.Instance.UnitsCanBeSelected = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is enforced while Time.timeScale is 0, so during a pause the selection pin and
        // the button locks are not re-applied.
        if (Time.timeScale > 0)
        {
            // Re-selects the pinned unit every frame, which overrides any other unit the player
            // clicks.
            if (enforcedSelection != null)
            {
                GameLoop.Instance.SelectEmployee(enforcedSelection);
            }

            // With an exception list and interactable false, the listed buttons are enabled and
            // all other buttons in the actions, effects and training panels are disabled.
            if (interactableButtons != null && !interactable)
            {
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.gameObject, interactableButtons, interactable);
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.EffectsController.gameObject, interactableButtons, interactable);
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.TrainingController.gameObject, interactableButtons, interactable);
            }
            else if (!interactable)
            {
                // Without exceptions, every button in the three panels is disabled.
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.gameObject, null, interactable);
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.EffectsController.gameObject, null, interactable);
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.TrainingController.gameObject, null, interactable);
            }
            else
            {
                // When interactable is true, only the training panel's buttons are disabled and
                // the other two panels are left untouched.
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.TrainingController.gameObject, null, false);
            }
        }
    }
}
