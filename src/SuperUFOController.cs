/*
 * Drives a NavMesh UFO that wanders, then hunts one employee, carries it toward the entrance and
 * leaves the level. Update runs a state machine on shared flags: free flight until freeFlyTimer
 * passes FreeFlyThresold, then argressiveMode picks a target and closes in with a scripted Lerp
 * glide, then tortureMode carries the hostage with leave set. A tap on the UFO while carrying sets
 * gotCaught, which drops the hostage back on the NavMesh and restores its work state. At the
 * entrance the UFO removes any hostage still held, undoes the totalOthers increment from OnEnable
 * and destroys itself.
 */
using UnityEngine;
using UnityEngine.AI;

public class SuperUFOController : MonoBehaviour
{
    [HideInInspector]
    public NavMeshAgent NavMeshAgent;
    [HideInInspector]
    public GameObject UnitObj;
    [HideInInspector]
    public GameObject SpriteObj;
    [HideInInspector]
    public SpriteRenderer SpriteRenderer;
    [HideInInspector]
    public bool Touched;
    [HideInInspector]
    public Employee Hostage;

    public int ID;
    public float Scale = 1f;
    public float WanderRadius = 20f;
    public float Threshold = 0.1f;
    public float Speed = 3.5f;
    /// <summary>
    /// Compared with hostageCount, which counts targets picked, when deciding to leave after a
    /// release.
    /// </summary>
    public int MaxHostages = 1;
    public float FreeFlyThresold = 5f;
    public Animator UFOAnimator;

    public const float ZAxisOffset = 1f;

    /// <summary>
    /// Seconds of flight without a carried hostage; reset to 0 when a hostage is released.
    /// </summary>
    private float freeFlyTimer;
    /// <summary>
    /// Set once free flight runs out; while set, Update hunts a target instead of wandering.
    /// </summary>
    private bool argressiveMode;
    private bool tortureMode;
    /// <summary>
    /// Seconds a hostage has been carried; read only in the wander condition against
    /// maxTortureTime.
    /// </summary>
    private float tortureTime;
    /// <summary>
    /// Counts up to 60 seconds of carrying, then adds one Fury to the hostage and restarts.
    /// </summary>
    private float furyTortureTime;
    private int hostageCount;
    /// <summary>
    /// Never cleared once set, so every path that sets it ends with the UFO heading out.
    /// </summary>
    private bool leave;
    /// <summary>
    /// Set by a tap during carrying; the next frame releases the hostage.
    /// </summary>
    private bool gotCaught;
    private float maxTortureTime = 30f;
    /// <summary>
    /// Start and end of the glide; both are zeroed when it finishes.
    /// </summary>
    private Vector3 primaryPosition = Vector3.zero;
    private Vector3 targetPosition = Vector3.zero;
    private float movementDuration = 3f;
    /// <summary>
    /// Glide progress from 0 to 1; starting at 1 means no glide runs until the hunt starts one.
    /// </summary>
    private float movementTime = 1f;
    private AudioSource audioSource;

    #region Basic MonoBehaviour methods

    private void OnEnable()
    {
        // Paired with the decrement just before the UFO destroys itself at the entrance.
        GameLoop.Instance.totalOthers = GameLoop.Instance.totalOthers + 1;

        //sfx
        audioSource = GetComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.playOnAwake = false;
        audioSource.volume = PlayerPrefs.GetFloat("SFXVolume", 1f);
        // Full 3D sound with linear falloff between 1 and 55 units and no Doppler, so it fades
        // with distance from the listener.
        audioSource.spatialBlend = 1f;
        audioSource.maxDistance = 55f;
        audioSource.minDistance = 1f;
        audioSource.dopplerLevel = 0f;
        audioSource.spread = 0f;
        audioSource.rolloffMode = AudioRolloffMode.Linear;

        UnitObj = gameObject;
        SphereCollider sphereCollider = UnitObj.AddComponent<SphereCollider>();
        sphereCollider.radius = 2f;
        BoxCollider boxCollider = UnitObj.AddComponent<BoxCollider>();
        boxCollider.center = new Vector3(0f, 0f, 3.3f);
        boxCollider.size = new Vector3(7f, 1f, 3f);

        NavMeshAgent = GetComponent<NavMeshAgent>();
        NavMeshAgent.speed = Speed;

        // The visual lives on a child turned 90 degrees on X, so the sprite lies flat in the XZ
        // plane.
        SpriteObj = new GameObject("Sprite");
        SpriteObj.transform.parent = UnitObj.transform;
        SpriteObj.transform.Rotate(new Vector3(90f, 0f, 0f));
        SpriteObj.transform.localScale = new Vector3(Scale, Scale, Scale);
        SpriteObj.transform.localPosition = new Vector3(0f, 0f, SuperUFOController.ZAxisOffset);
        UFOAnimator.SetTrigger("fly");

        //sound
        AudioClip flyClip = GameLoop.Instance.AudioController.UFOFly != null && GameLoop.Instance.AudioController.UFOFly.Length > 0 ? GameLoop.Instance.AudioController.UFOFly[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.UFOFly.Length)] : GameLoop.Instance.AudioController.UIClick;
        // The clip is a random fly clip, or UIClick when the array is null or empty; seek and
        // torture sounds below pick the same way.
        audioSource.clip = flyClip;
        audioSource.Play();
    }

    private void Update()
    {

        if (Input.GetMouseButtonUp(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            // Only short presses count as taps; the hit is matched by object name, and only at
            // normal game speed.
            if (GameLoop.Instance.LMBDownTimer < 0.75f)
            {
                Ray ray = GameLoop.Instance.MainCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.gameObject.name == gameObject.name && Time.timeScale == GameLoop.Instance.Balance.GameSpeed)
                    {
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

        // While a glide runs, the rest of Update is skipped. Example: with movementDuration 3 and
        // 0.02 s frames, progress grows about 0.0067 per frame, so the glide takes about 150
        // frames.
        if (movementTime < 1f)
        {
            transform.position = Vector3.Lerp(primaryPosition, targetPosition, movementTime);
            movementTime += Time.deltaTime / movementDuration;
            if (movementTime >= 1f)
            {
                // The Lerp above used the value before this step, so the exact end is set here;
                // the hunt branch then measures distance 0, under Threshold.
                transform.position = targetPosition;
                primaryPosition = Vector3.zero;
                targetPosition = Vector3.zero;
            }
        }
        else
        {
            if (leave)
            {
                // The entrance is set again every frame; a held hostage hangs 2 units back on Z
                // and spins 90 degrees per second.
                NavMeshAgent.SetDestination(Destinations.Entrance.position);

                if (Hostage != null)
                {
                    Hostage.SpriteHandler.UnitObj.transform.position = transform.position + new Vector3(0f, 0f, -2f);
                    Hostage.SpriteHandler.SpriteObj.transform.Rotate(Vector3.back * Time.deltaTime * 90f);
                }

                // This branch does not return, so the code below still runs this frame; Destroy
                // takes effect at the end of the frame.
                if (ReachedDestinationThreshold(1f))
                {
                    if (Hostage != null)
                    {
                        GameLoop.Instance.DestroyUnit(Hostage, true);
                        if (GameLoop.Instance.ActionsUIController.TrainingController.gameObject.activeSelf)
                        {
                            GameLoop.Instance.ActionsUIController.TrainingController.ShowTrainingUI();
                        }
                        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("SL_UFO_2"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null);
                    }

                    GameLoop.Instance.totalOthers = GameLoop.Instance.totalOthers - 1;
                    Destroy(gameObject);
                }
            }

            if (!argressiveMode)
            {
                //tortureMode проверяем только если нет агрессивного режима
                if (tortureMode)
                {
                    if (gotCaught)
                    {
                        Hostage.SpriteHandler.UnitObj.transform.position = transform.position + new Vector3(0f, 0f, -2f);
                        NavMeshHit hit;
                        // The hostage is dropped only once a NavMesh point lies within 3 units of
                        // it; until then it stays carried and this is retried every frame.
                        if (NavMesh.SamplePosition(Hostage.SpriteHandler.UnitObj.transform.position, out hit, 3f, 1))
                        {
                            tortureMode = false;
                            freeFlyTimer = 0f;
                            tortureTime = 0f;

                            if (!gotCaught)
                            {
                                Hostage.Fury = Hostage.MaxFury;
                                Hostage.EventDataInt = 1;
                            }
                            else
                            {
                                gotCaught = false;
                            }

                            // Re-enables the hostage's agent, which the hunt disabled, and places
                            // it on the sampled point.
                            Hostage.SpriteHandler.NavMeshAgent.enabled = true;
                            Hostage.SpriteHandler.NavMeshAgent.Warp(hit.position);

                            //анимациу и звук полета
                            UFOAnimator.SetTrigger("fly");
                            AudioClip flyClip = GameLoop.Instance.AudioController.UFOFly != null && GameLoop.Instance.AudioController.UFOFly.Length > 0 ? GameLoop.Instance.AudioController.UFOFly[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.UFOFly.Length)] : GameLoop.Instance.AudioController.UIClick;
                            audioSource.clip = flyClip;
                            audioSource.Play();

                            // Clears carried work and reservations so the employee starts over;
                            // only one with WillPower above 0 is sent back to its workplace.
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
                            // Undoes the spin by restoring the flat 90-degree X rotation.
                            Hostage.SpriteHandler.SpriteObj.transform.rotation = Quaternion.identity;
                            Hostage.SpriteHandler.SpriteObj.transform.Rotate(new Vector3(90f, 0f, 0f));
                            Hostage = null;

                            //проверяем, не время ли уходить домой
                            if (hostageCount == MaxHostages)
                            {
                                // Since leave is already set whenever a hostage is carried, the
                                // UFO keeps heading out after a release either way.
                                NavMeshAgent.SetDestination(Destinations.Entrance.position);
                                leave = true;
                            }
                        }
                    }
                    else
                    {
                        // The carried hostage follows 2 units back on Z and spins while
                        // tortureTime and the fury timer run.
                        Hostage.SpriteHandler.UnitObj.transform.position = transform.position + new Vector3(0f, 0f, -2f);
                        Hostage.SpriteHandler.SpriteObj.transform.Rotate(Vector3.back * Time.deltaTime * 90f);
                        tortureTime += Time.deltaTime;

                        // Example: after 60 seconds carried, Fury rises by 1 unless already at
                        // MaxFury, and the timer restarts from 0.
                        if (furyTortureTime < 60f)
                        {
                            furyTortureTime += Time.deltaTime;
                        }
                        else
                        {
                            furyTortureTime = 0f;
                            if (Hostage.Fury + 1 <= Hostage.MaxFury)
                            {
                                Hostage.Fury = Hostage.Fury + 1;
                            }
                        }

                        // Same short-tap test as at the top of Update, so one tap both plays a
                        // Ding there and sets gotCaught here.
                        if (Input.GetMouseButtonUp(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended))
                        {
                            if (GameLoop.Instance.LMBDownTimer < 0.75f)
                            {
                                Ray ray = GameLoop.Instance.MainCamera.ScreenPointToRay(Input.mousePosition);
                                RaycastHit hit;
                                if (Physics.Raycast(ray, out hit))
                                {
                                    if (hit.transform.gameObject.name == gameObject.name && Time.timeScale == GameLoop.Instance.Balance.GameSpeed)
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

                // By precedence the Hostage check binds only to the arrival test, so a
                // near-stopped agent (speed under 0.25) always gets a new wander target; at spawn
                // its velocity is 0, which sets the first one.
                if (Hostage != null && ((freeFlyTimer <= FreeFlyThresold || (tortureMode && tortureTime <= maxTortureTime)) && ReachedDestinationThreshold(Threshold)) || NavMeshAgent.velocity.magnitude < 0.25f)
                {
                    Vector3 currentWanderTarget = RandomNavSphere(transform.position, WanderRadius, -1); //Не может не найти место с layer = -1, что значит все слои, иначе велосити может стать 0 и юфо перестанет быстро бегать
                    if (!leave)
                    {
                        NavMeshAgent.SetDestination(currentWanderTarget);
                    }
                }

                // Fires once, since argressiveMode then skips this whole branch; it switches
                // animation and sound to searching.
                if (freeFlyTimer > FreeFlyThresold && !tortureMode && !leave)
                {
                    argressiveMode = true;
                    UFOAnimator.SetTrigger("looking");
                    AudioClip seekClip = GameLoop.Instance.AudioController.UFOSeek != null && GameLoop.Instance.AudioController.UFOSeek.Length > 0 ? GameLoop.Instance.AudioController.UFOSeek[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.UFOSeek.Length)] : GameLoop.Instance.AudioController.UIClick;
                    audioSource.clip = seekClip;
                    audioSource.Play();
                }
            }
            else
            {
                // Picks random employees until an untargeted one is found. If every unit is at
                // Balance.MaxFury, it leaves instead. With no units at all, the count matches 0
                // and it also leaves before any index is read. If every unit is already targeted,
                // it picks again on the next frame.
                while (Hostage == null && !leave)
                {
                    int unitIndex = UnityEngine.Random.Range(0, GameLoop.Instance.Units.Count);
                    int furiousCount = 0;
                    int targeted = 0;
                    int i = GameLoop.Instance.Units.Count;
                    while (i-- > 0)
                    {
                        if (GameLoop.Instance.Units[i].Fury == GameLoop.Instance.Balance.MaxFury)
                        {
                            furiousCount++;
                        }
                        if (GameLoop.Instance.Units[i].IsTargeted)
                        {
                            targeted++;
                        }
                    }

                    if (GameLoop.Instance.Units.Count == furiousCount)
                    {
                        NavMeshAgent.SetDestination(Destinations.Entrance.position);
                        leave = true;
                        break;
                    }

                    if (GameLoop.Instance.Units.Count == targeted)
                    {
                        break;
                    }

                    if (!GameLoop.Instance.Units[unitIndex].IsTargeted)
                    {
                        Hostage = GameLoop.Instance.Units[unitIndex];
                        Hostage.IsTargeted = true;
                        // Counts targets picked, not hostages carried off.
                        hostageCount += 1;
                        UnitStatusManager.SetAndShowStatusImage(Hostage, StatusImages.WTF);
                    }
                }

                // Still null when the loop above stopped in order to leave or to wait.
                if (Hostage == null)
                {
                    return;
                }

                if (NavMeshAgent.enabled && !leave)
                {
                    // Subtracting (0, 0, -2) adds 2 on Z, the inverse of the -2 Z carry offset, so
                    // once attached the hostage stays where it stood.
                    NavMeshAgent.SetDestination(Hostage.SpriteHandler.UnitObj.transform.position - new Vector3(0f, 0f, -2f));
                }

                // Within 5 units but not yet within Threshold, both agents stop and the final
                // approach becomes a Lerp glide to the exact point; movementTime >= 1 keeps a
                // running glide from restarting.
                if (!leave && ReachedTargetThreshold(Hostage.SpriteHandler.UnitObj.transform.position - new Vector3(0f, 0f, -2f), 5f) && !ReachedTargetThreshold(Hostage.SpriteHandler.UnitObj.transform.position - new Vector3(0f, 0f, -2f), Threshold) && movementTime >= 1f)
                {
                    NavMeshAgent.enabled = false;
                    Hostage.SpriteHandler.NavMeshAgent.enabled = false;
                    movementTime = 0f;
                    primaryPosition = transform.position;
                    targetPosition = Hostage.SpriteHandler.UnitObj.transform.position - new Vector3(0f, 0f, -2f);
                }
                else if (ReachedTargetThreshold(Hostage.SpriteHandler.UnitObj.transform.position - new Vector3(0f, 0f, -2f), Threshold) && movementTime >= 1f)
                {
                    // After the glide the UFO sits on the point, so capture happens: the hunt
                    // ends, carrying starts and leave is set at once.
                    NavMeshAgent.enabled = true;

                    //Если хостаж выбран, снимаем выделение
                    if (Hostage.Equals(GameLoop.Instance.GetSelectedEmployee()))
                    {
                        GameLoop.Instance.ClearSelection();
                    }

                    argressiveMode = false;
                    tortureMode = true;
                    NavMeshAgent.SetDestination(Destinations.Entrance.position);
                    leave = true;

                    UFOAnimator.SetTrigger("kidnapped");
                    Hostage.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Kidnapping, false);

                    UnitStatusManager.DetermineSetAndShowStatusImage(Hostage);
                    AudioClip tortureClip = GameLoop.Instance.AudioController.UFOTorture != null && GameLoop.Instance.AudioController.UFOTorture.Length > 0 ? GameLoop.Instance.AudioController.UFOTorture[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.UFOTorture.Length)] : GameLoop.Instance.AudioController.UIClick;

                    audioSource.clip = tortureClip;
                    audioSource.Play();
                }
            }
        }
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Picks a random point within dist of origin and returns the nearest NavMesh position within
    /// dist of it, using layermask as the area mask.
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
    /// Disables the employee's agent and parents it to the UFO so it moves with this transform.
    /// </summary>
    public void SetHostage(Employee hostage)
    {
        Hostage = hostage;
        hostage.SpriteHandler.NavMeshAgent.enabled = false;
        hostage.SpriteHandler.UnitObj.transform.parent = transform;
    }

    /// <summary>
    /// Sets X scale to -1 or 1 and Y and Z to 1, replacing the uniform Scale set in OnEnable.
    /// </summary>
    public void FlipSpriteOnX(bool left)
    {
        int scale = 1;
        if (left)
        {
            scale = -1;
        }
        SpriteObj.transform.localScale = new Vector3(scale, 1f, 1f);
    }

    public bool ReachedDestination()
    {
        // 3D distance with a fixed 0.1 cutoff, the same test as ReachedDestinationThreshold(0.1f).
        return Vector3.Distance(UnitObj.transform.position, NavMeshAgent.destination) < 0.1f;
    }

    public bool ReachedDestinationThreshold(float threshold)
    {
        return Vector3.Distance(UnitObj.transform.position, NavMeshAgent.destination) < threshold;
    }

    /// <summary>
    /// Measures to any given point rather than the agent's destination.
    /// </summary>
    public bool ReachedTargetThreshold(Vector3 target, float threshold)
    {
        return Vector3.Distance(UnitObj.transform.position, target) < threshold;
    }

    #endregion
}
