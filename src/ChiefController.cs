/*
 * Runs an interactive chief figure: a coroutine cycles its idle animation triggers, and a short
 * tap on it opens a yes/no dialog showing Message. When the storage holds at least RequiredFood,
 * confirming pays that food, marks the tutorial quest passed, hides the chief and releases every
 * unit from its event state. Otherwise no confirm callback is passed to the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using TMPro;

public class ChiefController : MonoBehaviour
{
    public int RequiredFood = 1000;

    public GameObject Arrow;

    public string Message;
    public bool Interactable;
    public bool WasClicked;
    public bool OpposeEmployee;
    public int TargetIndex;

    private Animator animator;
    private UnityEngine.Events.UnityAction onOk;
    private float pressTime;

    void Start()
    {
        Message = string.Empty;
        animator = transform.GetComponent<Animator>();

        StartCoroutine(Logic());
    }

    void Wait1()
    {
        animator.SetTrigger("Wait1");
    }

    void Wait2()
    {
        animator.SetTrigger("Wait2");
    }

    private IEnumerator Logic()
    {
        // Each cycle fires Wait1 at 10 s and again at 20 s, then Wait2 at 35 s, and then starts
        // over.
        int count = 0;
        while (count != 2)
        {
            yield return new WaitForSeconds(10f);
            animator.SetTrigger("Wait1");

            yield return new WaitForSeconds(10f);
            animator.SetTrigger("Wait1");

            yield return new WaitForSeconds(15f);
            animator.SetTrigger("Wait2");
        }
    }

    //Update is called once per frame
    public void Update()
    {
        // pressTime adds up how long the pointer is held off UI. A release counts as a tap only if
        // that time is at most 0.15 s, so longer presses such as camera drags don't open the
        // dialog.
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary()))
        {
            if (!PlatformSpecific.IsPointerOverGameObjectEx())
                pressTime += Time.deltaTime;
        }

        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            if (!PlatformSpecific.IsPointerOverGameObjectEx())
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                // The hit is matched by tag rather than by object, so any collider with this
                // object's tag accepts the click. Clicks are also ignored whenever Time.timeScale
                // differs from the balance game speed.
                if (Interactable == true && Physics.Raycast(ray, out hit) && hit.transform.gameObject.tag == gameObject.tag && Time.timeScale == GameLoop.Instance.Balance.GameSpeed && pressTime <= 0.15f)
                {
                    WasClicked = true;

                    // The guide arrow is removed at the first accepted click, even if the food
                    // check then fails.
                    if (Arrow != null)
                        Destroy(Arrow);

                    if (GameLoop.Instance.Storage.Food >= RequiredFood)
                    {
                        // The food check uses the level at click time, but food is deducted only
                        // when this callback runs from the dialog's confirm button.
                        onOk = new UnityEngine.Events.UnityAction(
                            delegate ()
                            {
                                GameLoop.Instance.ClearSelection();
                                GameLoop.Instance.Storage.Food -= RequiredFood;
                                GameLoop.Instance.HeaderControllerEx.UpdateStats();

                                GameLoop.Instance.Tutorial2QuestPassed = true;

                                if (GameLoop.Instance.Castle.Prebuilt < GameLoop.Instance.Castle.Capacity)
                                {
                                    GameLoop.Instance.InfoDialog.Show
                                    (
                                        GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                                        GameLoop.Instance.ML.GetStringEx("Level5_done"),
                                        GameLoop.Instance.ML.GetStringEx("Common_OK"),
                                        true,
                                        null
                                    );
                                }

                                gameObject.SetActive(false);

                                for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
                                {
                                    GameLoop.Instance.Units[i].EventDataInt = -1;
                                    GameLoop.Instance.Units[i].CompletelyStuck = false;
                                    UnitStatusManager.DetermineSetAndShowStatusImage(GameLoop.Instance.Units[i]);
                                }
                            }
                        );
                    }
                    else
                    {
                        onOk = null;
                    }

                    GameLoop.Instance.YesNoDialog.Show(Characters.Chief, GameLoop.Instance.ML.GetStringEx("Common_Chief"), Message, GameLoop.Instance.ML.GetStringEx("Common_Chief_No"), true, onOk);
                }

                // Reset after every release off UI, so each tap is timed from zero.
                pressTime = 0;
            }
        }
    }
}
