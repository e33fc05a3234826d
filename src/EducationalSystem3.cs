/*
 * Runs a scripted tutorial level as a Unity component. Start records the quest icon colour, polls
 * the food quest once a second, starts the main coroutine and builds the OK callback that spends
 * the food. The coroutine pans the camera to the chief and shows secretary dialogs. It waits for a
 * click on the chief, then for a timed gameplay window. After that it activates three ships, waits
 * for all of them to be destroyed, and grants or withholds a reward based on the units' event
 * flag. Update reapplies button interactability on every unpaused frame, keyed on the interactable
 * flag that the coroutine flips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EducationalSystem3 : MonoBehaviour
{
    /// <summary>
    /// Returns the instance registered by the first Awake; it is null before any Awake has run.
    /// </summary>
    public static EducationalSystem3 Instance => levelSystem;

    public GameObject UFOShip0;
    public GameObject UFOShip1;
    public GameObject UFOShip2;

    private List<string> messageKeys;

    private Employee enforcedSelection;

    private List<Button> interactableButtons;
    private List<Button> interactableTrainingButtons;
    /// <summary>
    /// While false, Update disables the action, effects and training buttons; the coroutine sets it
    /// true when gameplay starts.
    /// </summary>
    private bool interactable = false;
    private ChiefController chiefController;

    public GameObject Arrow;
    public Text QuestText;
    public Image QuestImage;
    private Color primaryQuestImageColor;

    /// <summary>
    /// These yield instructions are reused across waits, so each yield does not allocate a new
    /// object.
    /// </summary>
    private WaitForSeconds waitForSeconds_05 = new WaitForSeconds(0.5f);
    private WaitForSeconds waitForSeconds_1 = new WaitForSeconds(1);
    private WaitForSeconds waitForSeconds_2 = new WaitForSeconds(2);
    private WaitForSeconds waitForSeconds_5 = new WaitForSeconds(5);
    private WaitForSeconds waitForSeconds_20 = new WaitForSeconds(20);
    private WaitForSeconds waitForSeconds_60 = new WaitForSeconds(60);

    /// <summary>
    /// GetComponentsInChildren also returns a Button on the parent itself. Buttons in exceptions
    /// get the opposite state, so interactable=false with exceptions [A] enables A and disables the
    /// rest. A null parent does nothing, and a null exceptions list treats every button alike.
    /// </summary>
    public void SetInteractableForChildButtonsWithExceptions(GameObject parent, List<Button> exceptions, bool interactable)
    {
        if (parent!=null)
        {
            Button[] buttons = parent.GetComponentsInChildren<Button>();
            if (buttons.Length > 0)
            {
                int i = buttons.Length;
                while (i-- > 0)
                {
                    if (exceptions != null && exceptions.Contains(buttons[i]))
                        buttons[i].interactable = !interactable;
                    else
                        buttons[i].interactable = interactable;
                }
            }
        }
    }

    public void ShowArrowAt(Vector3 targetPos)
    {
        Arrow.SetActive(true);
        Arrow.transform.position = targetPos;
    }

    /// <summary>
    /// A y scale of -1 flips the arrow vertically. Neither ShowArrowAt nor HideArrow resets the
    /// scale, so it stays flipped afterwards.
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

    IEnumerator mainCoroutine()
    {
        //////////////////////////////////////////////
        // Environment Manipulation
        //////////////////////////////////////////////
        chiefController = GameObject.FindGameObjectWithTag("Chief").GetComponent<ChiefController>();
        chiefController.Message = GameLoop.Instance.ML.GetStringEx("EducationalLevel3_CookChief");

        kickedUnits = new List<Employee>();
        interactableTrainingButtons = new List<Button>() {
            GameLoop.Instance.ActionsUIController.TrainingController.IceCrusherButton,
            GameLoop.Instance.ActionsUIController.TrainingController.IceCutterButton,
            GameLoop.Instance.ActionsUIController.TrainingController.BuilderButton,
            GameLoop.Instance.ActionsUIController.TrainingController.CookButton,
            GameLoop.Instance.ActionsUIController.TrainingController.FisherButton
        };
        GameLoop.Instance.QuestPassed = true;
        interactable = false;
        yield return waitForSeconds_1;
        Vector3 cameraGoal = chiefController.transform.position;
        // The camera target sits 4 units along world forward from the chief.
        cameraGoal += Vector3.forward * 4;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);
        yield return waitForSeconds_1;
        // The castle capacity divided by 200 is appended after the localized text, followed by a
        // sprite tag.
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("First_Message_Level3") + "\n\n" + GameLoop.Instance.Castle.Capacity/200 + "      <sprite=2>", GameLoop.Instance.ML.GetStringEx("Common_OK"));
        yield return waitForSeconds_1;
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel3_Secretary1"), GameLoop.Instance.ML.GetStringEx("Common_OK"));
        chiefController.Interactable = true;
        // The loop polls at the game loop's short interval until the chief reports a click.
        while (!chiefController.WasClicked)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }
        yield return waitForSeconds_1;
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel3_Secretary2"), GameLoop.Instance.ML.GetStringEx("Common_OK"));


        ///////////////////////////////////////////////
        // Gameplay
        //////////////////////////////////////////////
        GameLoop.Instance.UnitsCanBeSelected = true;
        // From here on, Update keeps only the five listed training buttons enabled instead of
        // disabling everything.
        interactable = true;
        QuestText.transform.parent.gameObject.SetActive(true);
        ShowArrowUpsideDownAt(QuestText.transform.parent.position);
        yield return waitForSeconds_5;
        HideArrow();
        // This gives a 120-second window for the food quest before the ship event starts.
        yield return new WaitForSeconds(120f);
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel3_Secretary3"), GameLoop.Instance.ML.GetStringEx("Common_OK"));
        GameLoop.Instance.Secretary.SetMessageAndBlink(GameLoop.Instance.ML.GetStringEx("EducationalLevel3_Secretary4"));
        yield return new WaitForSeconds(10f);
        GameLoop.Instance.AudioController.PlayEventMusic();
        UFOShip0.SetActive(true);
        yield return waitForSeconds_5;
        UFOShip1.SetActive(true);
        yield return waitForSeconds_5;
        UFOShip2.SetActive(true);
        // Destroyed Unity objects compare equal to null, so the loop exits only once all three
        // ships are gone.
        while (UFOShip0 != null || UFOShip1 != null || UFOShip2 != null)
            yield return waitForSeconds_1;
        bool success = true;
        // A single unit with EventDataInt 1 makes the event a failure, and the scan stops there.
        // An empty unit list counts as success.
        int i = GameLoop.Instance.Units.Count;
        while (i-- > 0)
        {
            if (GameLoop.Instance.Units[i].EventDataInt == 1)
            {
                success = false;
                break;
            }
        }
        GameLoop.Instance.AudioController.PlayMainMusic();
        if (success)
        {
            // Rewards are granted only when progress data exists: 2 stimulants and 2 rewards,
            // followed by a refresh of both effect buttons.
            if (GameProgress.Instance.Data != null)
            {
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Stimulants, 2);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Reward, 2);
                GameLoop.Instance.ActionsUIController.EffectsController.UpdateEnergyDrinkBtn();
                GameLoop.Instance.ActionsUIController.EffectsController.UpdateRewardBtn();
            }
            GameLoop.Instance.Secretary.SetMessageAndBlink(GameLoop.Instance.ML.GetStringEx("EducationalLevel3_Secretary5"));
            GameLoop.Instance.Secretary.ShowMessage();
            GameLoop.Instance.Secretary.ClearMessage();
        }
        else
        {
            GameLoop.Instance.Secretary.SetMessageAndBlink(GameLoop.Instance.ML.GetStringEx("EducationalLevel3_Secretary6"));
            GameLoop.Instance.Secretary.ShowMessage();
            GameLoop.Instance.Secretary.ClearMessage();
        }
        yield return null;
    }
    
    /// <summary>
    /// Called once a second through InvokeRepeating. The text shows Food/100 out of 5, and the icon
    /// turns green at 500 food or more. Once Tutorial2QuestPassed is set, it hides the icon and
    /// stops its own polling.
    /// </summary>
    private void updateFoodAmount()
    {
        if (!GameLoop.Instance.Tutorial2QuestPassed)
        {
            QuestText.text = (GameLoop.Instance.Storage.Food / 100).ToString() + "/5";
            if (GameLoop.Instance.Storage.Food >= 500)
            {
                QuestImage.color = Color.green;
                // The noted flag makes the dialog appear only the first time the threshold is met,
                // even though polling continues. Pressing OK runs onOk.
                if (!noted)
                {
                    GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel3_Secretary7"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, onOk);
                    noted = true;
                }
            }
            else
            {
                QuestImage.color = primaryQuestImageColor;
            }
        }
        else if (QuestImage.gameObject.activeSelf)
        {
            QuestImage.gameObject.SetActive(false);
            CancelInvoke("updateFoodAmount");
        }
    }

    void Start()
    {
        primaryQuestImageColor = QuestImage.color;
        // A zero delay starts polling right away and then repeats every second.
        InvokeRepeating("updateFoodAmount", 0, 1);
        StartCoroutine(mainCoroutine());
        // Unit selection stays blocked until the coroutine reaches the gameplay phase.
        GameLoop.Instance.UnitsCanBeSelected = false;
        // Pays the chief's RequiredFood from storage and marks the quest passed. It then hides the
        // chief and quest icon and cancels the polling, so updateFoodAmount does not run again.
        onOk = delegate {
            GameLoop.Instance.ClearSelection();
            GameLoop.Instance.Storage.Food -= chiefController.RequiredFood;
            GameLoop.Instance.HeaderControllerEx.UpdateStats();
            GameLoop.Instance.Tutorial2QuestPassed = true;
            chiefController.gameObject.SetActive(false);
            QuestImage.gameObject.SetActive(false);
            CancelInvoke("updateFoodAmount");
        };
    }

    /// <summary>
    /// Set after the food dialog first appears, so it is not shown a second time.
    /// </summary>
    private bool noted = false;

    List<Employee> kickedUnits = new List<Employee>();

    UnityEngine.Events.UnityAction onOk;

    /// <summary>
    /// Skipped while time is paused, at timeScale 0. Because the buttons are re-set every frame,
    /// this overrides any other code that changes their interactability.
    /// </summary>
    void Update()
    {
        if (Time.timeScale > 0)
        {
            if (enforcedSelection != null)
                GameLoop.Instance.SelectEmployee(enforcedSelection);

            // Before gameplay starts, every button under the three controllers is disabled, except
            // those in interactableButtons, which are enabled.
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
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.TrainingController.gameObject, interactableTrainingButtons, false);
        }
    }

    private static EducationalSystem3 levelSystem;

    /// <summary>
    /// The first instance to wake becomes the shared one, and later instances do not replace it.
    /// </summary>
    private void Awake()
    {
        if (levelSystem == null)
            levelSystem = this;
    }
}
