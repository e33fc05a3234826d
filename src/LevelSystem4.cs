/*
 * Runs the level 4 script: a coroutine moves through camera pans, secretary dialogs and waits,
 * while a repeating check and the per-frame Update enforce a cash quest. Until GameLoop's
 * Tutorial2QuestPassed turns true, Update keeps every IceDealer stuck and, when one is selected,
 * locks the action panel to a whitelist of buttons that the coroutine builds. Meanwhile
 * updateQuestInfo shows cash progress once per second. After the quest passes, the coroutine frees
 * the IceDealers and runs two walrus encounters in turn, ending with one of two dialogs depending
 * on whether both walruses were fed. A static Instance exposes the first instance that woke.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class LevelSystem4 : MonoBehaviour
{
    /// <summary>
    /// Buttons kept usable while a selected IceDealer locks the action panel. They are set to the
    /// opposite state of all other buttons. The list is filled in mainCoroutine before its first
    /// yield, so it exists by the first Update.
    /// </summary>
    List<Button> interactableButtons;
    WaitForSeconds
        waitForSeconds_05 = new WaitForSeconds(.5f),
        waitForSeconds_1 = new WaitForSeconds(1),
        waitForSeconds_2 = new WaitForSeconds(2),
        waitForSeconds_5 = new WaitForSeconds(5),
        waitForSeconds_20 = new WaitForSeconds(20),
        waitForSeconds_60 = new WaitForSeconds(60);

    public GameObject Walrus;
    public Transform WalrusPoint1;
    public Transform WalrusPoint2;

    public SuperChiefController chiefController;
    public GameObject Arrow;
    public Text QuestText;
    public Image QuestImage;
    /// <summary>
    /// Quest icon's color from the scene, put back whenever cash is below the goal.
    /// </summary>
    Color primaryQuestImageColor;

    /// <summary>
    /// Makes the goal-reached dialog in updateQuestInfo appear only once, even though the check
    /// repeats every second.
    /// </summary>
    bool noted = false;

    static LevelSystem4 levelSystem;
    public static LevelSystem4 Instance { get { return levelSystem; } }

    void Awake ()
    {
        // Only the first instance to wake becomes Instance; later ones still run but are not
        // reachable through it.
        if(levelSystem == null)
        {
            levelSystem = this;
        }
    }

    /// <summary>
    /// Sets every Button under parent to interactable, except buttons in exceptions, which get the
    /// opposite value. GetComponentsInChildren skips inactive children by default. With
    /// interactable false, as Update calls it, the panel is locked and only the listed buttons are
    /// switched on. A null parent or no buttons does nothing; a null exceptions list treats no
    /// button as an exception.
    /// </summary>
    public void SetInteractableForChildButtonsWithExceptions(GameObject parent, List<Button> exceptions, bool interactable)
    {
        if(parent != null)
        {
            Button[] buttons = parent.GetComponentsInChildren<Button>();
            if(buttons.Length > 0)
            {
                for(int i = buttons.Length; i-- > 0;)
                {
                    if(exceptions != null && exceptions.Contains(buttons[i]))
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

    public void ShowArrowAt(Vector3 targetPos)
    {
        Arrow.SetActive(true);
        Arrow.transform.position = targetPos;
    }

    public void HideArrow()
    {
        Arrow.SetActive(false);
    }

    /// <summary>
    /// Level script, started once from Start. Everything before the first yield runs inside
    /// StartCoroutine, so the chief's texts and the button whitelist are in place before any
    /// Update.
    /// </summary>
    IEnumerator mainCoroutine()
    {
        chiefController.Name = GameLoop.Instance.ML.GetStringEx("Level4_TradeUnion");
        chiefController.Character = Characters.TradeUnion;
        chiefController.Message = GameLoop.Instance.ML.GetStringEx("Level4_CookChief");
        interactableButtons = new List<Button>()
        {   
            GameLoop.Instance.ActionsUIController.SwitchMode,
            GameLoop.Instance.ActionsUIController.TrainingController.IceCrusherButton,
            GameLoop.Instance.ActionsUIController.TrainingController.IceCutterButton,
            GameLoop.Instance.ActionsUIController.TrainingController.BuilderButton,
            GameLoop.Instance.ActionsUIController.TrainingController.CookButton,
            GameLoop.Instance.ActionsUIController.TrainingController.FisherButton,
            GameLoop.Instance.ActionsUIController.TrainingController.VendorButton,
            GameLoop.Instance.ActionsUIController.TrainingController.StarCatcherButton
        };

    // The Bonus_Effects scroll snap's previous and next buttons join the whitelist only if each
    // step of this lookup finds its object. Otherwise the list keeps its eight fixed buttons.
    Transform scrollSnapTransform = GameLoop.Instance.ActionsUIController.EffectsController.transform.Find("Bonus_Effects");
        if(scrollSnapTransform != null)
        {
            scrollSnapTransform = scrollSnapTransform.Find("Scroll Snap Horizontal Multiple");
            if(scrollSnapTransform != null)
            {
                ScrollSnap scrollSnap = scrollSnapTransform.GetComponent<ScrollSnap>();
                if(scrollSnap != null)
                {
                    if(scrollSnap.prevButton != null)
                    {
                        interactableButtons.Add(scrollSnap.prevButton);
                    }
                    if(scrollSnap.nextButton != null)
                    {
                        interactableButtons.Add(scrollSnap.nextButton);
                    }
                }
            }
        }

        GameLoop.Instance.QuestPassed = true;

        yield return waitForSeconds_1;

        // Camera target is the chief's position moved 4 units along world forward.
        Vector3 cameraGoal = chiefController.transform.position;
        cameraGoal += Vector3.forward * 4;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);

        yield return waitForSeconds_1;


        GameLoop.Instance.InfoDialog.Show(
            GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("First_Message_Level4") + "\n\n" + GameLoop.Instance.Castle.Capacity / 200 + "      <sprite=2>",
            GameLoop.Instance.ML.GetStringEx("Common_OK"),
            true
            );

        yield return waitForSeconds_1;

        GameLoop.Instance.InfoDialog.Show(
            GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("Level4_Secretary1"),
            GameLoop.Instance.ML.GetStringEx("Common_OK"),
            true
            );

        chiefController.Interactable = true;

        // Polls at GameLoop's shared short interval until the chief is clicked; the quest icon and
        // unit selection stay off until then.
        while(!chiefController.WasClicked)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        QuestImage.gameObject.SetActive(true);
        GameLoop.Instance.UnitsCanBeSelected = true;

        // Waits until the cash quest passes. Meanwhile Update keeps the IceDealers stuck and
        // updateQuestInfo keeps the counter current.
        while(!GameLoop.Instance.Tutorial2QuestPassed)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }

        // Undoes Update's lock: each IceDealer is freed and its status icon recomputed. Update
        // stops re-sticking them once Tutorial2QuestPassed is true, so they stay free.
        for(int i = GameLoop.Instance.Units.Count; i-- > 0;)
        {
            if(GameLoop.Instance.Units[i] is IceDealer)
            {
                GameLoop.Instance.Units[i].Stuck = false;
                UnitStatusManager.DetermineSetAndShowStatusImage(GameLoop.Instance.Units[i]);
            }
        }

        // The counter is stopped here too, in case updateQuestInfo has not yet cancelled itself;
        // it only does so while the icon is still active.
        CancelInvoke("updateQuestInfo");
        QuestImage.gameObject.SetActive(false);

        // After the quest: 40 s until the secretary's blinking message, 20 s more until the first
        // walrus, then 30 s between the two walruses.
        yield return new WaitForSeconds(40);

        GameLoop.Instance.Secretary.SetMessageAndBlink(GameLoop.Instance.ML.GetStringEx("Level4_Secretary2"));


        yield return new WaitForSeconds(20);

        bool walrus1HasBeenFed = false;
        bool walrus2HasBeenFed = false;
        // Each walrus is spawned under its point and polled until it is fed or its time runs out.
        // Its result is read before it is destroyed, and the second appears only after the first
        // is gone.
        GameObject walrus1 = Instantiate(Walrus, WalrusPoint1);
        WalrusController walrusController1 = walrus1.GetComponent<WalrusController>();
        while(!walrusController1.HasBeenFed && !walrusController1.TimeIsUp)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }
        walrus1HasBeenFed = walrusController1.HasBeenFed;
        Destroy(walrus1);

        yield return new WaitForSeconds(30);

        GameObject walrus2 = Instantiate(Walrus, WalrusPoint2);
        WalrusController walrusController2 = walrus2.GetComponent<WalrusController>();
        while(!walrusController2.HasBeenFed && !walrusController2.TimeIsUp)
        {
            yield return GameLoop.Instance.WaitForSeconds_0015;
        }
        walrus2HasBeenFed = walrusController2.HasBeenFed;
        Destroy(walrus2);

        // Secretary3 needs both walruses fed; one or none fed gives Secretary4.
        if(walrus1HasBeenFed && walrus2HasBeenFed)
        {
            GameLoop.Instance.InfoDialog.Show(
            GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("Level4_Secretary3"),
            GameLoop.Instance.ML.GetStringEx("Common_OK"),
            true
            );
        }
        else
        {
            GameLoop.Instance.InfoDialog.Show(
            GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("Level4_Secretary4"),
            GameLoop.Instance.ML.GetStringEx("Common_OK"),
            true
            );
        }




        yield return null;
    }

    /// <summary>
    /// Called once per second from Start. While the quest runs it shows cash divided by 100 against
    /// 10, so the 1000 threshold is where the counter reads 10/10. At or above it the icon turns
    /// green and the dialog shows once; below it the original color returns. After the quest passes
    /// it hides the icon and cancels its own repeat.
    /// </summary>
    void updateQuestInfo()
    {
        if(!GameLoop.Instance.Tutorial2QuestPassed)
        {
            QuestText.text = GameLoop.Instance.Storage.Cash / 100 + "/10";

            if (GameLoop.Instance.Storage.Cash >= 1000)
            {
                QuestImage.color = Color.green;
                if(!noted)
                {
                    GameLoop.Instance.InfoDialog.Show(
                      GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                      GameLoop.Instance.ML.GetStringEx("EducationalLevel3_Secretary7"),
                      GameLoop.Instance.ML.GetStringEx("Common_OK"),
                      true
                      );


                    noted = true;
                }
                  
            }
            else
            {
                QuestImage.color = primaryQuestImageColor;
            }
        }
        else
        {
            if(QuestImage.gameObject.activeSelf)
            {
                QuestImage.gameObject.SetActive(false);
                CancelInvoke("updateQuestInfo");
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // The color must be cached before updateQuestInfo first tints the icon.
        primaryQuestImageColor = QuestImage.color;
        InvokeRepeating("updateQuestInfo", 0f, 1f);
        StartCoroutine(mainCoroutine());
        // Unit selection stays off until the chief is clicked in mainCoroutine.
        GameLoop.Instance.UnitsCanBeSelected = false;

    }

    // Update is called once per frame
    void Update()
    {
        // Each frame before the quest passes, any IceDealer found unstuck is stuck again. It also
        // gets the WTF status, unless its Fury already equals the balance maximum.
        if(!GameLoop.Instance.Tutorial2QuestPassed)
        {
            for(int i = GameLoop.Instance.Units.Count; i-- > 0;)
            {
                if(GameLoop.Instance.Units[i] is IceDealer && !GameLoop.Instance.Units[i].Stuck)
                {
                    GameLoop.Instance.Units[i].Stuck = true;
                    if(GameLoop.Instance.Units[i].Fury != GameLoop.Instance.Balance.MaxFury)
                    {
                        UnitStatusManager.SetAndShowStatusImage(GameLoop.Instance.Units[i], StatusImages.WTF);
                    }
                }
            }
        }


        // Selecting an IceDealer during the quest locks the action panel to the whitelist. Any
        // other selection, or any selection after the quest, refreshes the five effect buttons
        // instead.
        if (GameLoop.Instance.GetSelectedEmployee() != null)
        {
            if(GameLoop.Instance.SelectedEmployee is IceDealer && GameLoop.Instance.Tutorial2QuestPassed == false)
            {
                SetInteractableForChildButtonsWithExceptions(GameLoop.Instance.ActionsUIController.gameObject, interactableButtons, false);
            }
            else
            {
                    GameLoop.Instance.ActionsUIController.EffectsController.UpdateEnergyDrinkBtn();
                    GameLoop.Instance.ActionsUIController.EffectsController.UpdateHypnosysBtn();
                    GameLoop.Instance.ActionsUIController.EffectsController.UpdateRewardBtn();
                    GameLoop.Instance.ActionsUIController.EffectsController.UpdateThunderBtn();
                    GameLoop.Instance.ActionsUIController.EffectsController.UpdateVampirismBtn();
            }

        }
    }
}
