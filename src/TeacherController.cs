/*
 * Drives a teacher character that asks the player for gold and food, marks the level quest as
 * passed once paid, and then deactivates itself. Start loads the first message and schedules two
 * actions through GameActionsManager: FocusOnTeacher at once, and GiveDiscount after
 * SecondsUntilDiscount seconds. It also fires the animator's Work trigger periodically. Update
 * counts how long the pointer is held while PlatformSpecific.IsPointerOverGameObjectEx is false.
 * On a short release over this object, it opens a yes/no dialog whose confirm action pays
 * RequiredGoldAndFood of both resources. GiveDiscount lowers that price and swaps the message.
 */
using UnityEngine;
using UnityEngine.Events;

public class TeacherController : MonoBehaviour
{
    /// <summary>
    /// Arrow
    /// </summary>
    public GameObject Arrow;

    /// <summary>
    /// Animator
    /// </summary>
    public Animator Animator;


    /// <summary>
    /// Message
    /// </summary>
    private string Message;

    /// <summary>
    /// Was click
    /// </summary>
    public bool WasClicked;

    /// <summary>
    /// On ok
    /// </summary>
    private UnityAction onOk;

    /// <summary>
    /// Press time 
    /// </summary>
    private float pressTime;

    /// <summary>
    /// SecondsUntilDiscount
    /// </summary>
    public int SecondsUntilDiscount = 370;

    /// <summary>
    /// RequiredGoldAndFood
    /// </summary>
    public int RequiredGoldAndFood = 1500;

    /// <summary>
    /// DiscountedRequiredGoldAndFood
    /// </summary>
    public int DiscountedRequiredGoldAndFood = 1400;

    private void Start()
    {
        Message = GameLoop.Instance.ML.GetStringEx("Level5_teacher_1");

        GameActionsManager.ScheduleAction(0, GameActions.FocusOnTeacher, false);
        GameActionsManager.ScheduleAction(SecondsUntilDiscount, GameActions.GiveDiscount, false);
        // The first nudge comes after 5 s and then every 30 s, until GiveDiscount cancels it by
        // method name.
        InvokeRepeating("AttractAttention", 5, 30);
    }

    /// <summary>
    /// Attract attention
    /// </summary>
    public void AttractAttention()
    {
        if (Animator.isInitialized)
        {
            Animator.SetTrigger("Work");
        }
    } 
    
    /// <summary>
    /// Give discount
    /// </summary>
    public void GiveDiscount()
    {
        CancelInvoke("AttractAttention");
        // Replaces the price for every later click, so with the defaults 1500 becomes 1400. An
        // onOk built earlier reads this field when it runs, so it charges the new price.
        RequiredGoldAndFood = DiscountedRequiredGoldAndFood;
        Message = GameLoop.Instance.ML.GetStringEx("Level5_teacher_2");
        Animator.SetTrigger("Start");
    }

    /// <summary>
    /// Focus camera on teacher
    /// </summary>
    public void FocusCameraOnTeacher()
    {
        GameLoop.Instance.CameraPan.SetCameraGoal(transform.position);
    }

    /// <summary>
    /// On update, process input
    /// </summary>
    public void Update()
    {
        // Accumulates hold time so a release can be told apart from a drag. Frames spent over UI
        // are not counted.
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary()))
        {
            if (!PlatformSpecific.IsPointerOverGameObjectEx()) 
            {
                pressTime += Time.deltaTime;
            }
        }

        if ((Input.GetMouseButtonUp(0)) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            if (!PlatformSpecific.IsPointerOverGameObjectEx())
            {
                // Casts from the main camera through the mouse position into the 3D scene.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                if (Physics.Raycast(ray, out hit)) 
                {                           
                    // Any collider whose object shares this object's tag counts as a click on the
                    // teacher.
                    if (hit.transform.gameObject.tag == gameObject.tag)
                    {
                        // Accepts only taps held for at most 0.15 s, and only while Time.timeScale
                        // equals Balance.GameSpeed. Clicks while paused or at another speed are
                        // ignored.
                        if (Time.timeScale == GameLoop.Instance.Balance.GameSpeed && pressTime <= 0.15f) {

                            // The hint arrow is destroyed on the first accepted click, and
                            // WasClicked is set only then.
                            if (Arrow != null)
                            {
                                Destroy(Arrow);
                                WasClicked = true;
                            }

                            // Both resources must reach the price, so 1500 cash with 1400 food
                            // fails at the default price. Nothing is taken until the dialog
                            // invokes onOk. The dialog is passed null for onOk when either
                            // resource is short.
                            if (GameLoop.Instance.Storage.Cash >= RequiredGoldAndFood 
                                && GameLoop.Instance.Storage.Food >= RequiredGoldAndFood)
                            {
                                onOk = () =>
                                {
                                    GameLoop.Instance.ClearSelection();
                                    GameLoop.Instance.Storage.Cash -= RequiredGoldAndFood;
                                    GameLoop.Instance.Storage.Food -= RequiredGoldAndFood;
                                    GameLoop.Instance.HeaderControllerEx.UpdateStats();

                                    GameLoop.Instance.QuestPassed = true;
                                    GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("Level5_done"),
                                        GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null);

                                    gameObject.SetActive(false);
                                };
                            }
                            else
                            {
                                onOk = null;
                            }
                             
                            GameLoop.Instance.YesNoDialog.Show(Characters.Teacher,
                                GameLoop.Instance.ML.GetStringEx("Level5_teacher_name"),
                                Message,
                                GameLoop.Instance.ML.GetStringEx("Level5_teacher_no"),
                                true,
                                onOk);
                        }
                    }
                }
            }

            // Every release ends the press, over UI or not, so the next tap starts from zero.
            pressTime = 0;
        }


    }


}
