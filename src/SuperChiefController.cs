/*
 * Shows a chief who cycles through timed idle animations and, when tapped, offers in a yes/no
 * dialog to take RequiredGold from storage. A tap counts only if the press lasted at most 0.15
 * seconds, so longer presses do nothing; confirming with enough cash spends it, marks the tutorial
 * quest passed and hides the chief.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SuperChiefController : MonoBehaviour
{
    public GameObject Arrow;
    /// <summary>
    /// Compared with storage cash at tap time and subtracted when the confirm callback runs.
    /// </summary>
    public int RequiredGold = 1000;
    public Characters Character = Characters.Chief;
    public string Message;
    public bool Interactable;
    /// <summary>
    /// Set on the first accepted tap, whether or not the player can pay.
    /// </summary>
    public bool WasClicked;
    public string Name;

    private Animator animator;
    private UnityEngine.Events.UnityAction onOk;
    /// <summary>
    /// Seconds the current press has been held outside UI; reset after each release handled outside
    /// UI.
    /// </summary>
    private float pressTime = 0;

    void Start()
    {
        Name = GameLoop.Instance.ML.GetStringEx("Level4_TradeUnion");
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

    IEnumerator Logic()
    {
        // The counter never changes, so the 35-second cycle of Wait1, Wait1, Wait2 repeats while
        // the object is active.
        for (int i = 0; i != 2;)
        {
            yield return new WaitForSeconds(10f);
            animator.SetTrigger("Wait1");
            yield return new WaitForSeconds(10f);
            animator.SetTrigger("Wait1");
            yield return new WaitForSeconds(15f);
            animator.SetTrigger("Wait2");
        }
    }

    public void Update()
    {
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary()))
        {
            if (!PlatformSpecific.IsPointerOverGameObjectEx())
            {
                pressTime += Time.deltaTime;
            }
        }

        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            if (!PlatformSpecific.IsPointerOverGameObjectEx())
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                // Any object sharing this object's tag counts as a hit, and the time scale must
                // equal the balance game speed.
                if (Interactable && Physics.Raycast(ray, out hit) && hit.transform.gameObject.tag == this.gameObject.tag && Time.timeScale == GameLoop.Instance.Balance.GameSpeed)
                {
                    // 0.15 seconds is about 9 frames at 60 fps.
                    if (pressTime <= 0.15f)
                    {
                        WasClicked = true;

                        if (Arrow != null) Destroy(Arrow);

                        if (GameLoop.Instance.Storage.Cash >= RequiredGold)
                        {
                            onOk = delegate
                            {
                                GameLoop.Instance.ClearSelection();
                                GameLoop.Instance.Storage.Cash = GameLoop.Instance.Storage.Cash - RequiredGold;
                                GameLoop.Instance.HeaderControllerEx.UpdateStats();
                                GameLoop.Instance.Tutorial2QuestPassed = true;
                                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("Level5_done"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null);
                                // Deactivating the chief also stops its Logic coroutine.
                                this.gameObject.SetActive(false);
                            };
                        }
                        else
                        {
                            // With too little cash the dialog still opens, but no purchase
                            // callback is passed.
                            onOk = null;

                        }

                        GameLoop.Instance.YesNoDialog.Show(Character, Name, Message, GameLoop.Instance.ML.GetStringEx("Common_Chief_No"), true, onOk);
                    }
                }

                pressTime = 0;
            }
        }
    }
}
