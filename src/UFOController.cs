/*
 * Controls a saucer enemy that roams the NavMesh, picks a random employee, carries and spins that
 * employee for a while, drops it, and leaves through the entrance once enough employees have been
 * taken. OnEnable builds the colliders, the sprite child and the looping 3D audio. Update then
 * runs a per-frame state machine kept in private flags, checked in this order: a scripted lerp,
 * leaving, free flight or carrying ("torture"), and hunting ("argressive"). Units, sounds, camera
 * and balance values come from the shared GameLoop.Instance. A short click on the saucer plays a
 * ding, and a click while it carries someone frees the captive early.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.AI;

public class UFOController : MonoBehaviour
{
    /*---------------------------------------------------------------------------------------
                VARIABLES
    ---------------------------------------------------------------------------------------*/

    #region Variables

    [HideInInspector]
    public NavMeshAgent NavMeshAgent;
    [HideInInspector]
    public GameObject UnitObj;
    [HideInInspector]
    public GameObject SpriteObj;
    [HideInInspector]
    public SpriteRenderer SpriteRenderer;
    [HideInInspector]
    public bool Touched = false;
    [HideInInspector]
    public Employee Hostage = null;

    public int ID;
    public Animator UFOAnimator;

    public float Scale = 1.0f;
    public float WanderRadius = 20.0f;
    /// <summary>
    /// Arrival distance used by ReachedDestinationThreshold, both for choosing a new wander point
    /// and for completing a capture.
    /// </summary>
    public float Threshold = 0.1f;
    public float Speed = 3.5f;
    public int MaxHostages = 3;
    /// <summary>
    /// Seconds of wandering before the saucer starts hunting; freeFlyTimer is measured against it.
    /// </summary>
    public float FreeFlyThresold = 5.0f;
    public const float ZAxisOffset = 1.0f;

    /// <summary>
    /// Counts only while the saucer is neither hunting nor carrying, and is reset to 0 when a
    /// captive is dropped, so each hunt starts after FreeFlyThresold seconds of wandering.
    /// </summary>
    private float freeFlyTimer = 0;
    private bool argressiveMode = false;
    private bool tortureMode = false;
    /// <summary>
    /// Seconds the current captive has been held; at maxTortureTime (30 s) the captive is dropped.
    /// </summary>
    private float tortureTime = 0;
    private float maxTortureTime = 30.0f;
    /// <summary>
    /// Counts up to 60 s and is reset only when it passes 60, so it carries over from one captive
    /// to the next.
    /// </summary>
    private float furyTortureTime = 0;
    /// <summary>
    /// Incremented when a target is picked, not when it is caught, and compared with MaxHostages
    /// after each drop.
    /// </summary>
    private int hostageCount = 0;
    private bool leave = false;
    /// <summary>
    /// Set by a click during torture so the captive is dropped early, without the fury penalty.
    /// </summary>
    private bool gotCaught = false;

    private Vector3 primaryPosition = Vector3.zero;
    private Vector3 targetPosition = Vector3.zero;
    private float movementDuration = 3f;
    /// <summary>
    /// Starts at 1, which keeps the lerp branch in Update idle until it is set below 1.
    /// </summary>
    private float movementTime = 1f;

    private AudioSource audioSource;

    #endregion
        /*---------------------------------------------------------------------------------------
                INITIALIZATION MILESTONES
        ---------------------------------------------------------------------------------------*/

        #region Initialzation Milestones
    void OnEnable()
    {
        // Loops with a linear rolloff between 1 and 55 units. Full spatial blend makes the flight
        // sound come from the saucer, and the volume comes from the saved SFX setting.
        audioSource = GetComponent<AudioSource>();

        audioSource.loop = true;
        audioSource.playOnAwake = false;
        audioSource.volume = PlayerPrefs.GetFloat("SFXVolume", 1);
        audioSource.spatialBlend = 1;
        audioSource.maxDistance = 55;
        audioSource.minDistance = 1;
        audioSource.dopplerLevel = 0;
        audioSource.spread = 0;
        audioSource.rolloffMode = AudioRolloffMode.Linear;

        UnitObj = this.gameObject;

        // Colliders are added here and not in the prefab. They give the click raycasts in Update
        // something on this object to hit.
        SphereCollider unitCollider = UnitObj.AddComponent<SphereCollider>();
        unitCollider.radius = 2.0f;

        BoxCollider unitBoxCollider = UnitObj.AddComponent<BoxCollider>();
        unitBoxCollider.center = new Vector3(0, 0, 3.3f);
        unitBoxCollider.size = new Vector3(7, 1.0f, 3);

        NavMeshAgent = GetComponent<NavMeshAgent>();
        NavMeshAgent.speed = Speed;

        SpriteObj = new GameObject("Sprite");
        SpriteObj.transform.parent = UnitObj.transform;
        // The 90° turn about X lays the sprite flat, facing a camera that looks down the Z axis.
        // FlipSpriteOnX later replaces this uniform Scale with (±1, 1, 1).
        SpriteObj.transform.Rotate(new Vector3(90, 0, 0));
        SpriteObj.transform.localScale = new Vector3(Scale, Scale, Scale);
        SpriteObj.transform.localPosition = new Vector3(0, 0, ZAxisOffset);

        UFOAnimator.SetTrigger("fly");



        // Picks a random clip from UFOFly, or UIClick when that array is null or empty. The same
        // pattern selects the seek and torture sounds further down.
        AudioClip clip = GameLoop.Instance.AudioController.UFOFly != null && GameLoop.Instance.AudioController.UFOFly.Length > 0 ? GameLoop.Instance.AudioController.UFOFly[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.UFOFly.Length)] : GameLoop.Instance.AudioController.UIClick;
        audioSource.clip = clip;
        audioSource.Play();
    }



    #endregion
    /*---------------------------------------------------------------------------------------
                MAIN LOOP
    ---------------------------------------------------------------------------------------*/

    #region Main Loop

    void Update()
    {
        // A release counts as a click only if the button was held under 0.75 s. The saucer is
        // matched by GameObject name. The timeScale check ignores clicks unless the game runs at
        // the normal GameSpeed.
        if (UnityEngine.Input.GetMouseButtonUp(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            if (GameLoop.Instance.LMBDownTimer < 0.75f)
            {
                Ray castPoint = GameLoop.Instance.MainCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit raycastHit;
                if (Physics.Raycast(castPoint, out raycastHit))
                {
                    if (raycastHit.transform.gameObject.name == this.gameObject.name && Time.timeScale == GameLoop.Instance.Balance.GameSpeed)
                    {
                        // Plays Ding1 or Ding2, each with about a 50% chance.
                        if (UnityEngine.Random.value > 0.5f)
                        {
                            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.Ding1);
                        }
                        else
                        {
                            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.Ding2);
                        }
                    }
                }
            }
        }

        // While a scripted move runs, all state logic is skipped. Example: with movementDuration
        // 3, each frame adds deltaTime/3, so the move ends after 3 s and snaps exactly onto
        // targetPosition.
        if (movementTime < 1)
        {
            transform.position = Vector3.Lerp(primaryPosition, targetPosition, movementTime);
            movementTime += Time.deltaTime / movementDuration;

            if (movementTime >= 1)
            {
                transform.position = targetPosition;
                primaryPosition = Vector3.zero;
                targetPosition = Vector3.zero;
            }
        }
        else
        {
            #region Leave

            if (leave)
            {
                // Leaving ends only when the agent comes within 1 unit of the entrance
                // destination.
                if (ReachedDestinationThreshold(1.0f))
                {
                    Destroy(this.gameObject);
                }
            }

            #endregion
            #region Free Fly

            else if (!argressiveMode)
            {
                if (tortureMode)
                {
                    // Dropping happens after 30 s of holding, or right after a catch click. If no
                    // NavMesh point lies within 3 units (area mask 1), tortureMode stays true and
                    // the drop is tried again next frame.
                    if (tortureTime >= maxTortureTime || gotCaught)
                    {
                        // The captive sits 2 units lower on Z than the saucer. The hunt approach
                        // below aims for the mirror offset.
                        Hostage.SpriteHandler.UnitObj.transform.position = this.transform.position + new Vector3(0, 0, -2);
                        NavMeshHit hit;
                        if (NavMesh.SamplePosition(Hostage.SpriteHandler.UnitObj.transform.position, out hit, 3.0f, 1))
                        {
                            tortureMode = false;
                            freeFlyTimer = 0;
                            tortureTime = 0;
                            if (!gotCaught)
                            {
                                // A timed-out captive comes back at full fury and gets
                                // EventDataInt 1. A rescued one keeps its fury, and the catch flag
                                // is cleared.
                                Hostage.Fury = Hostage.MaxFury;
                                Hostage.EventDataInt = 1;
                            }
                            else
                            {
                                gotCaught = false;
                            }
                            // The agent was disabled when the captive was grabbed. Warp puts it on
                            // the sampled NavMesh point so it can path again.
                            Hostage.SpriteHandler.NavMeshAgent.enabled = true;
                            Hostage.SpriteHandler.NavMeshAgent.Warp(hit.position);
                            UFOAnimator.SetTrigger("fly");

                            AudioClip clip = GameLoop.Instance.AudioController.UFOFly != null && GameLoop.Instance.AudioController.UFOFly.Length > 0 ? GameLoop.Instance.AudioController.UFOFly[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.UFOFly.Length)] : GameLoop.Instance.AudioController.UIClick;
                            audioSource.clip = clip;
                            audioSource.Play();

                            // Resets the employee's job state. Employees with WillPower left head
                            // back to their workplace, and the rest keep the Wander task.
                            Hostage.SpriteHandler.ClearDestinationData();
                            Hostage.ClearReservation();
                            Hostage.Task = Tasks.Wander;
                            Hostage.Cargo = CargoTypes.None;
                            Hostage.ResourceAmmount = 0;
                            Hostage.ProcessedAmmount = 0;
                            if (Hostage.WillPower > 0)
                            {
                                Hostage.SpriteHandler.SetDestination(Hostage.Workplace);
                            }
                            Hostage.IsTargeted = false;
                            UnitStatusManager.DetermineSetAndShowStatusImage(Hostage);
                            // Undoes the spin applied while carrying and restores the flat 90°
                            // sprite orientation.
                            Hostage.SpriteHandler.SpriteObj.transform.rotation = Quaternion.identity;
                            Hostage.SpriteHandler.SpriteObj.transform.Rotate(new Vector3(90, 0, 0));
                            Hostage = null;

                            // After the third pick (default MaxHostages) and its drop, the saucer
                            // heads for the entrance instead of wandering.
                            if (hostageCount == MaxHostages)
                            {
                                NavMeshAgent.SetDestination(Destinations.Entrance.position);
                                leave = true;
                            }
                        }
                    }
                    else
                    {
                        Hostage.SpriteHandler.UnitObj.transform.position = this.transform.position + new Vector3(0, 0, -2);
                        // Spins the captive's sprite at 90° per second while it is dragged along
                        // under the saucer.
                        Hostage.SpriteHandler.SpriteObj.transform.Rotate(Vector3.back * Time.deltaTime * 90.0f);
                        tortureTime += Time.deltaTime;
                        if (furyTortureTime < 60.0f)
                        {
                            furyTortureTime += Time.deltaTime;
                        }
                        else
                        {
                            furyTortureTime = 0;
                            // Every 60 s of carrying adds one fury, capped at MaxFury.
                            if (Hostage.Fury + 1 <= Hostage.MaxFury)
                            {
                                Hostage.Fury += 1;
                            }

                        }
                        // The same click also triggers the ding check at the top of Update, so a
                        // catch plays both a ding and the quack.
                        if (UnityEngine.Input.GetMouseButtonUp(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended))
                        {
                            if (GameLoop.Instance.LMBDownTimer < 0.75f)
                            {
                                Ray castPoint = GameLoop.Instance.MainCamera.ScreenPointToRay(Input.mousePosition);
                                RaycastHit raycastHit;
                                if (Physics.Raycast(castPoint, out raycastHit))
                                {
                                    if (raycastHit.transform.gameObject.name == this.gameObject.name && Time.timeScale == GameLoop.Instance.Balance.GameSpeed)
                                    {
                                        gotCaught = true;
                                        GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.Quack);
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    freeFlyTimer += Time.deltaTime;
                }


                // Because && binds tighter than ||, a new random point is chosen either on arrival
                // while wandering or carrying, or whenever the agent's speed falls under 0.25,
                // whatever the other conditions are.
                if ((freeFlyTimer <= FreeFlyThresold || (tortureMode && tortureTime <= maxTortureTime)) && ReachedDestinationThreshold(Threshold) || NavMeshAgent.velocity.magnitude < 0.25f)
                {
                    Vector3 dest = RandomNavSphere(this.transform.position, WanderRadius, NavMesh.AllAreas);
                    NavMeshAgent.SetDestination(dest);
                }

                // Example: with FreeFlyThresold 5, the saucer hunts after more than 5 s of
                // wandering. From the next frame the argressive branch runs instead of this one.
                if (freeFlyTimer > FreeFlyThresold && !tortureMode)
                {
                    argressiveMode = true;
                    UFOAnimator.SetTrigger("looking");

                    AudioClip clip = GameLoop.Instance.AudioController.UFOSeek != null && GameLoop.Instance.AudioController.UFOSeek.Length > 0 ? GameLoop.Instance.AudioController.UFOSeek[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.UFOSeek.Length)] : GameLoop.Instance.AudioController.UIClick;
                    audioSource.clip = clip;
                    audioSource.Play();
                }
            }

            #endregion
            #region Argressive

            else
            {
                // Keeps drawing random units until an untargeted one is found, or until every unit
                // is at Balance.MaxFury, which sends the saucer to the entrance. With no units,
                // both counts are zero and it leaves straight away, before any index is used. When
                // every unit is already targeted, it draws again on the next frame.
                while (Hostage == null)
                {
                    int randomIndex = UnityEngine.Random.Range(0, GameLoop.Instance.Units.Count);
                    int totalFury = 0;
                    int totalTargeted = 0;

                    int i = GameLoop.Instance.Units.Count;
                    while (i-- > 0)
                    {
                        if (GameLoop.Instance.Units[i].Fury == GameLoop.Instance.Balance.MaxFury)
                        {
                            totalFury++;
                        }
                        if (GameLoop.Instance.Units[i].IsTargeted)
                        {
                            totalTargeted++;
                        }
                    }

                    if (GameLoop.Instance.Units.Count == totalFury)
                    {
                        NavMeshAgent.SetDestination(Destinations.Entrance.position);
                        leave = true;
                        break;
                    }

                    if (GameLoop.Instance.Units.Count == totalTargeted)
                    {
                        break;
                    }

                    if (!GameLoop.Instance.Units[randomIndex].IsTargeted)
                    {
                        Hostage = GameLoop.Instance.Units[randomIndex];
                        Hostage.IsTargeted = true;
                        hostageCount++;
                        UnitStatusManager.SetAndShowStatusImage(Hostage, StatusImages.WTF);
                    }
                }

                // Still null only when the loop above stopped in order to leave or to wait.
                if (Hostage == null)
                {
                    return;
                }

                // Hostage position minus (0,0,-2) is 2 units higher on Z. When the saucer arrives
                // there, the captive is at the -2 carry offset used during torture.
                NavMeshAgent.SetDestination(Hostage.SpriteHandler.UnitObj.transform.position - new Vector3(0, 0, -2));

                // Within 5 units the target's agent is turned off so it stops moving. The saucer
                // then eases toward it by 2×deltaTime of the remaining distance each frame.
                if (ReachedDestinationThreshold(5.0f))
                {
                    Hostage.SpriteHandler.NavMeshAgent.enabled = false;
                    this.transform.position = Vector3.Lerp(this.transform.position, Hostage.SpriteHandler.UnitObj.transform.position - new Vector3(0, 0, -2), Time.deltaTime * 2.0f);

                    if (ReachedDestinationThreshold(Threshold))
                    {
                        // Deselects the captive so the player's selection does not point at a unit
                        // that is being carried.
                        if (Hostage.Equals(GameLoop.Instance.GetSelectedEmployee()))
                        {
                            GameLoop.Instance.ClearSelection();
                        }

                        argressiveMode = false;
                        tortureMode = true;
                        UFOAnimator.SetTrigger("kidnapped");
                        Hostage.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Kidnapping, false);
                        UnitStatusManager.DetermineSetAndShowStatusImage(Hostage);

                        AudioClip clip = GameLoop.Instance.AudioController.UFOTorture != null && GameLoop.Instance.AudioController.UFOTorture.Length > 0 ? GameLoop.Instance.AudioController.UFOTorture[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.UFOTorture.Length)] : GameLoop.Instance.AudioController.UIClick;
                        audioSource.clip = clip;
                        audioSource.Play();
                    }
                }
            }

            #endregion
        }
    }

    /// <summary>
    /// Picks a random point inside a sphere of radius dist around origin, then takes the nearest
    /// NavMesh position within dist of that point for the given area mask.
    /// </summary>
    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {
        Vector3 randDirection = UnityEngine.Random.insideUnitSphere * dist;
        randDirection += origin;
        NavMeshHit navHit;
        NavMesh.SamplePosition(randDirection, out navHit, dist, layermask);
        return navHit.position;
    }

    /// <summary>
    /// Parents the employee to the saucer so it follows its transform, and disables its agent so
    /// navigation does not pull it away.
    /// </summary>
    public void SetHostage(Employee hostage)
    {
        this.Hostage = hostage;
        Hostage.SpriteHandler.NavMeshAgent.enabled = false;
        Hostage.SpriteHandler.UnitObj.transform.parent = this.transform;
    }

    /// <summary>
    /// Mirrors the sprite horizontally with X scale -1 for left and 1 otherwise. Y and Z are set to
    /// 1.
    /// </summary>
    public void FlipSpriteOnX(bool left)
    {
        int value = 1;
        if (left) { value = -1; }
        this.SpriteObj.transform.localScale = new Vector3(value, 1, 1);
    }

    public bool ReachedDestination()
    {
        // Same test as ReachedDestinationThreshold with a fixed 0.1, which equals the default
        // Threshold.
        return (Vector3.Distance(this.UnitObj.transform.position, NavMeshAgent.destination)) < 0.1f;
    }

    public bool ReachedDestinationThreshold(float threshold)
    {
        // Measures the straight-line distance from the unit to the agent's current destination, so
        // it works even while the saucer is moved by Lerp rather than by the agent.
        return (Vector3.Distance(this.UnitObj.transform.position, NavMeshAgent.destination)) < threshold;
    }

    #endregion
}
