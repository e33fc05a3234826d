/*
 * Runs the level 7 storage mini-game. Update runs a timer that raises storagePhase by one every
 * PhaseLifeSpan seconds, up to 3, where the storage becomes inaccessible. While the camera is
 * within 4 units of the storage, completed swipes from SwipeController are counted; every third
 * swipe lowers the phase by one, and reaching 2 restores access. updateStorageSprite maps each
 * phase to a sprite and runs the side effects of entering it, while short coroutines hide, flip
 * and re-show the swipe control, emit snow and block input for half a second. A static Instance
 * points to the first instance that woke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSystem7 : MonoBehaviour
{
    WaitForSeconds
        waitForSeconds_05 = new WaitForSeconds(.5f),
        waitForSeconds_1 = new WaitForSeconds(1),
        waitForSeconds_2 = new WaitForSeconds(2),
        waitForSeconds_5 = new WaitForSeconds(5),
        waitForSeconds_20 = new WaitForSeconds(20),
        waitForSeconds_60 = new WaitForSeconds(60);

    SpriteRenderer storageSpriteRenderer;

    /// <summary>
    /// Phase before the last change; lets updateStorageSprite tell a rise into phase 1 from a fall
    /// into it.
    /// </summary>
    int previousStoragePhase;
    int storagePhase;
    /// <summary>
    /// Completed swipes since the last phase change; reset on every change, and three of them lower
    /// the phase.
    /// </summary>
    int swipesInCurrentPhase;
    /// <summary>
    /// Seconds of scaled time, summed from Time.deltaTime, between automatic phase rises.
    /// </summary>
    public int PhaseLifeSpan;
    float phaseTimer;

    bool storageWarningShown = false;

    public GameObject Arrow;
    public GameObject SwipeControl;
    public GameObject StorageBuilding;
    public Sprite Storage0;
    public Sprite Storage1;
    public Sprite Storage2;
    public Sprite Storage3;

    public ParticleSystem SnowParticleSystemL;
    public ParticleSystem SnowParticleSystemR;

    /// <summary>
    /// Hashed state names passed to Animator.Play to show or hide the swipe control.
    /// </summary>
    readonly int swipeControlAppear = Animator.StringToHash("SwipeControlAppear");
    readonly int swipeControlDisappear = Animator.StringToHash("SwipeControlDisappear");

    Animator swipeControlAnimator;
    SwipeController swipeController;
    CanvasGroup swipeControlCanvasGroup;

    static LevelSystem7 levelSystem;
    public static LevelSystem7 Instance { get { return levelSystem; } }

    void Awake()
    {
        if(levelSystem == null)
        {
            levelSystem = this;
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

    IEnumerator showIntro()
    {
        Vector3 cameraGoal = StorageBuilding.transform.position;
        cameraGoal += Vector3.forward;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);

        yield return waitForSeconds_2;
        GameLoop.Instance.InfoDialog.Show(
            GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("First_Message_Level7") + "\n\n" + GameLoop.Instance.Castle.Capacity / 200 + "      <sprite=2>",
            GameLoop.Instance.ML.GetStringEx("Common_OK"),
            true
            );
        yield return waitForSeconds_1;
        GameLoop.Instance.InfoDialog.Show(
            GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("Level7_Secretary1"),
            GameLoop.Instance.ML.GetStringEx("Common_OK"),
            true
            );

        yield return null;
    }

    /// <summary>
    /// Stops the arrows blinking and plays the hide animation after 1 s. Half a second later it
    /// resets progress and flips the swipe direction, so the next swipe goes the other way. If
    /// reappear is true and the camera is still within 4 units, it shows the control again after
    /// another 0.5 s. Blinking resumes either way.
    /// </summary>
    IEnumerator hideAndShowSwipeControlWithDelay(bool reappear)
    {
        swipeController.ArrowsBlink = false;
        yield return waitForSeconds_1;
        swipeControlAnimator.Play(swipeControlDisappear);
        yield return waitForSeconds_05;
        swipeController.ResetProgress();
        swipeController.SetDirection(!swipeController.LeftToRight);
        if (reappear && GameLoop.Instance.CameraPan.DetermineTargetProximity(StorageBuilding.transform.position) <= 4f)
        {
            yield return waitForSeconds_05;
            swipeControlAnimator.Play(swipeControlAppear);
        }

        swipeController.ArrowsBlink = true;
    }

    /// <summary>
    /// Uses the left particle system for a right-to-left swipe. The direction is kept from the
    /// start, so a direction flip during the 2-second wait still turns off the same system.
    /// </summary>
    IEnumerator emitSnowParticles()
    {
        bool leftToRight = swipeController.LeftToRight;
        if(!leftToRight)
        {
            SnowParticleSystemL.gameObject.SetActive(true);
        }
        else
        {
            SnowParticleSystemR.gameObject.SetActive(true);
        }

        yield return waitForSeconds_2;

        if (!leftToRight)
        {
            SnowParticleSystemL.gameObject.SetActive(false);
        }
        else
        {
            SnowParticleSystemR.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns GameLoop input off for half a second, then back on.
    /// </summary>
    IEnumerator disableInputTemporary()
    {
        GameLoop.Instance.InputEnabled = false;
        yield return waitForSeconds_05;
        GameLoop.Instance.InputEnabled = true;
        yield return null;
    }

    // Start is called before the first frame update
    void Start()
    {
        storageSpriteRenderer = StorageBuilding.GetComponent<SpriteRenderer>();
        swipeController = SwipeControl.GetComponent<SwipeController>();
        swipeControlAnimator = SwipeControl.GetComponent<Animator>();
        swipeControlCanvasGroup = SwipeControl.GetComponent<CanvasGroup>();
        swipesInCurrentPhase = 0;
        StartCoroutine(showIntro());
    }

    /// <summary>
    /// Phase 0 hides the control without bringing it back and briefly blocks input. Phase 1 resets
    /// progress and shows the control only when reached by rising from 0. Phase 3 shows the warning
    /// dialog once per level, and any other value falls back to the empty sprite.
    /// </summary>
    void updateStorageSprite()
    {
        switch(storagePhase)
        {
            case 0:
                storageSpriteRenderer.sprite = Storage0;
                StartCoroutine(hideAndShowSwipeControlWithDelay(false));
                StartCoroutine(disableInputTemporary());
                break;
            case 1:
                storageSpriteRenderer.sprite = Storage1;

                if (previousStoragePhase < storagePhase)
                {
                    swipeController.ResetProgress();
                    if(GameLoop.Instance.CameraPan.DetermineTargetProximity(StorageBuilding.transform.position) <= 4f)
                    {
                        swipeControlAnimator.Play(swipeControlAppear);
                    }                  
                }


                break;
            case 2:
                storageSpriteRenderer.sprite = Storage2;
                break;
            case 3:
                storageSpriteRenderer.sprite = Storage3;
                if(!storageWarningShown)
                {
                    storageWarningShown = true;
                    GameLoop.Instance.InfoDialog.Show(
                        GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                        GameLoop.Instance.ML.GetStringEx("Level7_Secretary2"),
                        GameLoop.Instance.ML.GetStringEx("Common_OK"),
                        true
                        );
                }
                break;
            default:
                storageSpriteRenderer.sprite = Storage0;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // When the timer reaches PhaseLifeSpan, the phase rises by one, capped at 3. The timer
        // resets either way, so at phase 3 it keeps cycling without effect.
        if(phaseTimer >= PhaseLifeSpan)
        {
            if(storagePhase < 3)
            {
                previousStoragePhase = storagePhase;
                storagePhase++;

                // A full storage blocks access; access returns when swipes bring the phase down to
                // 2.
                if(storagePhase == 3)
                {
                    GameLoop.Instance.Storage.CanBeAccessed = false;
                }

                swipesInCurrentPhase = 0;

                updateStorageSprite();
            }

            phaseTimer = 0f;
        }
        else
        {
            phaseTimer += Time.deltaTime;
        }

        if (GameLoop.Instance.CameraPan.DetermineTargetProximity(StorageBuilding.transform.position) <= 4f)
        {
            // Brings the control back when it is fully hidden near the storage, as long as the
            // phase is above 0.
            if (swipeControlCanvasGroup.alpha == 0 && storagePhase > 0)
            {
                swipeControlAnimator.Play(swipeControlAppear);
            }

            // CompletionAcknowledged marks the swipe as counted, so a completed swipe adds one
            // count however many frames it stays complete.
            if (swipeController.SwipeComplete && !swipeController.CompletionAcknowledged)
            {
                swipesInCurrentPhase++;
                swipeController.CompletionAcknowledged = true;
                StartCoroutine(disableInputTemporary());
                StartCoroutine(emitSnowParticles());

                // At phase 0, swipes are counted but change nothing. Example: at phase 2 the third
                // swipe sets phase 1, resets the count and timer, and re-shows the control. Since
                // previousStoragePhase 2 is above 1, updateStorageSprite skips its rise branch. At
                // phase 1 the third swipe sets phase 0, and the phase 0 case hides the control
                // without re-showing it.
                if (storagePhase > 0)
                {
                    if(swipesInCurrentPhase == 3)
                    {
                        previousStoragePhase = storagePhase;
                        storagePhase--;
                        swipesInCurrentPhase = 0;

                        if (storagePhase > 0)
                        {
                            StartCoroutine(hideAndShowSwipeControlWithDelay(true));
                        }

                        if (storagePhase == 2)
                        {
                            GameLoop.Instance.Storage.CanBeAccessed = true;
                        }

                        updateStorageSprite();
                        phaseTimer = 0f;
                    }
                    else
                    {
                        StartCoroutine(hideAndShowSwipeControlWithDelay(true));
                    }
                }

            }
        }
        else
        {
            // Away from the storage, a fully visible control is hidden.
            if(swipeControlCanvasGroup.alpha == 1)
            {
                swipeControlAnimator.Play(swipeControlDisappear);
            }
        }
    }
}
