/*
 * Drives a unit's sprite on top of its NavMeshAgent. ManagedUpdate, called each frame from
 * elsewhere, runs the fury run/stop cycle, counts down action animations, handles tap selection
 * and sets the agent's speed. Two repeating invokes, every 0.25 s, flip the sprite and choose Walk
 * or Stand, and adjust the agent's avoidance radius. SetTriggerIfRequired is the path for most
 * animation triggers. An action animation freezes the agent for ActionTime and remembers the
 * previous animation, which ManagedUpdate restores when the timer runs out. Each animation change
 * also picks a random clip from AudioController.
 */
using System.Collections;
using UnityEngine;
using static DropBox;

public class SpriteBehaviour : MonoBehaviour
{
		/// <summary>
		/// Animation to restore when the current action ends; Blank means nothing is pending.
		/// </summary>
		public AnimationParameters AnimationParametersBeforeAction = AnimationParameters.Blank;
		public AnimationParameters CurrentAnimationParameters = AnimationParameters.Stand;
		/// <summary>
		/// Seconds left of the current action animation; while it is positive, non-action triggers
		/// are skipped unless fury is at its maximum.
		/// </summary>
		public float ActionTime;
		/// <summary>
		/// Seconds left of the fury running phase; when it and FuryStopTime are both zero, a new
		/// fury cycle can start.
		/// </summary>
		public float FuryRunTime;
		/// <summary>
		/// Seconds left of the fury stop phase, during which the agent is held still.
		/// </summary>
		public float FuryStopTime;
		/// <summary>
		/// Field initializers read GameLoop.Instance, so that singleton must exist before this
		/// component is created.
		/// </summary>
		public float NMARadius = GameLoop.Instance.Balance.NMARadius;

		internal SpriteHandler SpriteHandler;

    private float timeSinceMouseDown;
    /// <summary>
    /// Radius step per 0.1 s tick, one tenth of the balance radius; example: a radius of 0.5 gives
    /// steps of 0.05, so growing from 0.1 takes about eight ticks.
    /// </summary>
    private float NMARadiusFraction = GameLoop.Instance.Balance.NMARadius/10;

    /// <summary>
    /// Position at the previous setSpriteAnimation tick, compared with the agent's next position to
    /// choose the facing.
    /// </summary>
    private Vector3 lastPosition;

        private AudioSource audioSource;

        /// <summary>
        /// Cached waits reused by the coroutines, so no new wait object is made on each yield.
        /// </summary>
        WaitForSeconds waitForSeconds_2 = new WaitForSeconds(2f);
        WaitForSeconds waitForSeconds_01 = new WaitForSeconds(0.1f);

        void Start()
        {
            lastPosition = transform.position;
            audioSource = gameObject.GetComponent<AudioSource>();
            InvokeRepeating("setSpriteAnimation", 0.25f, 0.25f);

            InvokeRepeating("derermineObstacleAvoidanceType", 0.5f, 0.25f);

   }

        private void derermineObstacleAvoidanceType()
        {
            if (SpriteHandler.Master != null && !SpriteHandler.Master.Distracted)
            {
                // Within 1 unit of the current or previous destination the radius is left alone;
                // this check runs only for a master that is not distracted.
                if (Vector3.Distance(transform.position, SpriteHandler.NavMeshAgent.destination) < 1 || Vector3.Distance(transform.position, SpriteHandler.PreviousDestination) < 1)
                {


                }
                else if (SpriteHandler.NavMeshAgent.velocity.magnitude < 0.5f)
                {
                    // A nearly stalled agent (speed under 0.5) shrinks its radius so it can
                    // squeeze past others.
                    StartCoroutine(NMARadiusShrink());
                }
                else if (SpriteHandler.NavMeshAgent.radius == 0.1f)
                {
                    
                        // Exactly 0.1 is the value NMARadiusShrink sets at its end, so growing
                        // back starts only after a full shrink, once the agent moves again.
                        StartCoroutine(NMARadiusGrow());
                }
                    

            }
        }

        public void NMARadiusGrowExternal()
        {
            StartCoroutine(NMARadiusGrow());
        }

    /// <summary>
    /// Raycasts all UI at the mouse position and returns true if anything is hit.
    /// </summary>
    public bool IsPointerOverUIObject() {
         UnityEngine.EventSystems.PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
         eventDataCurrentPosition.position = new Vector2(UnityEngine.Input.mousePosition.x,  UnityEngine.Input.mousePosition.y);
         System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> results = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
         UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
}


    public void ManagedUpdate()
    {

            // Lock1Obj is shown while stimulant time remains; Master must be non-null, since it is
            // read here first.
            if (SpriteHandler.Master.StimulantTimeLeft > 0)
            {
                SpriteHandler.Lock1Obj.SetActive(true);
            }
            else
            {
                SpriteHandler.Lock1Obj.SetActive(false);
            }

            // Lock2Obj is only switched on here, never off.
            if (SpriteHandler.Master.Rewarded)
            {
                SpriteHandler.Lock2Obj.SetActive(true);
            }

            if (SpriteHandler.Master.Fury == SpriteHandler.Master.MaxFury && !SpriteHandler.Master.Distracted)
            {
                // Both timers at zero means fury has just started: pick a random run time between
                // the two balance bounds and queue FuryStart for restoring.
                if (FuryRunTime <= 0f && FuryStopTime <= 0f) // start fury mode
                {
                    FuryRunTime = UnityEngine.Random.Range(GameLoop.Instance.Balance.FuryRunTime[0], GameLoop.Instance.Balance.FuryRunTime[1]);
                    AnimationParametersBeforeAction = AnimationParameters.FuryStart;
                }

                // The "minus deltaTime > 0" form clamps the last partial frame to zero; example:
                // 0.01 s left with a 0.016 s frame ends as 0 rather than a negative value.
                if (FuryStopTime - Time.deltaTime > 0f)
                {
                    FuryStopTime -= Time.deltaTime;
                    SpriteHandler.NavMeshAgent.velocity = Vector3.zero;
                    SpriteHandler.NavMeshAgent.speed = 0f;
                }
                else
                {
                    FuryStopTime = 0f;

                    // When the stop phase ends with no run time left, a new random run phase
                    // begins with a FuryStart trigger; this is why both branches test for exactly
                    // 0.
                    if (FuryRunTime == 0f)
                    {
                        FuryRunTime = UnityEngine.Random.Range(GameLoop.Instance.Balance.FuryRunTime[0], GameLoop.Instance.Balance.FuryRunTime[1]);

                    SetTriggerIfRequired(AnimationParameters.FuryStart, false);

                }
            }

                // When the run phase ends, the stop phase begins with the fixed balance
                // FuryStopTime and a FuryStop trigger. The cycle is random run, fixed stop, random
                // run, and so on.
                if (FuryRunTime - Time.deltaTime > 0f)
                {
                    FuryRunTime -= Time.deltaTime;

                }
                else
                {
                    FuryRunTime = 0f;


                    if (FuryStopTime == 0f)
                    {
                        FuryStopTime = GameLoop.Instance.Balance.FuryStopTime;
                    SetTriggerIfRequired(AnimationParameters.FuryStop, false);

                }

            }

            }


            // Counts the action down with the same clamp to zero as the fury timers.
            if (ActionTime - Time.deltaTime > 0f)
            {
                ActionTime -= Time.deltaTime;
            }
            else
            {
                ActionTime = 0f;

                // Restores the remembered animation, or FuryStart while fury is at its maximum,
                // then clears the pending slot.
                if (AnimationParametersBeforeAction != AnimationParameters.Blank)
                {
                    if (SpriteHandler.Master.Fury == SpriteHandler.Master.MaxFury && !SpriteHandler.Master.Distracted)
                    {
                        SetTriggerIfRequired(AnimationParameters.FuryStart, false);
                    }
                    else
                    {
                        SetTriggerIfRequired(AnimationParametersBeforeAction, false);
                    }
                    AnimationParametersBeforeAction = AnimationParameters.Blank;
                }

                // Applied on every frame without an action; the speed block below overwrites it on
                // frames with no tap.
                SpriteHandler.NavMeshAgent.speed = GameLoop.Instance.Balance.GenericSpeed[0];




            }




            // process gameobject selection
            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
            {
                timeSinceMouseDown = Time.timeSinceLevelLoad;
            }

            bool selectionProcessed = false;
            // Selection is checked only on release, and only when input is enabled and units can
            // be selected.
            if (GameLoop.Instance.InputEnabled && GameLoop.Instance.UnitsCanBeSelected && (Input.GetMouseButtonUp(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended)))
            {
            // GameLoop's LMBDownTimer under 0.25 s tells a tap from a hold; releases over UI are
            // ignored.
            if (!IsPointerOverUIObject() && GameLoop.Instance.LMBDownTimer < 0.25f)
            {
                // A null AcceptableSelectionType allows every unit; otherwise the master's exact
                // runtime type must match, so subclasses do not.
                if (GameLoop.Instance.AcceptableSelectionType == null || GameLoop.Instance.AcceptableSelectionType == SpriteHandler.Master.GetType())
                {
                    Ray ray = GameLoop.Instance.MainCamera.ScreenPointToRay(UnityEngine.Input.mousePosition);
                    RaycastHit hit;
                    // The hit object must have this sprite's name, the agent must be enabled and
                    // the time scale must be the normal game speed.
                    if (Physics.Raycast(ray, out hit)
                          && hit.transform.gameObject.name == SpriteHandler.Name
                          && SpriteHandler.NavMeshAgent.enabled
                          && Time.timeScale == GameLoop.Instance.Balance.GameSpeed)
                    {
                        // Set even for DistractingFemale, NervousKing or a distracted master,
                        // which get no sound or selection but still skip this frame's speed
                        // update.
                        selectionProcessed = true;
                        SpriteHandler.Touched = true;
                        if (SpriteHandler.Master != null &&
                          !(SpriteHandler.Master is DistractingFemale) &&
                          !(SpriteHandler.Master is NervousKing) &&
                          !SpriteHandler.Master.Distracted)
                        {
                            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.Quack);
                            // While OutForBlood is on, a tap applies vampirism to the unit instead
                            // of selecting it.
                            if (GameLoop.Instance.OutForBlood)
                            {
                                GameLoop.Instance.ActionsUIController.EffectsController.PerformVampirism(SpriteHandler.Master);
                            }
                            else
                            {
                                GameLoop.Instance.SelectEmployee(SpriteHandler.Master);
                            }
                            
                        }
                    }
                }
            }
        }

        // Speed is set only when this unit was not tapped this frame.
        if (!selectionProcessed)
        {
            // Arrived, targeted, mid-action, stuck or furious units in their stop phase stop
            // unless distracted, which keeps them moving.
            if ((SpriteHandler.ReachedDestination() || SpriteHandler.Master.IsTargeted || ActionTime > 0f || SpriteHandler.Master.CompletelyStuck || (FuryStopTime > 0f && SpriteHandler.Master.Fury == SpriteHandler.Master.MaxFury))
                && !SpriteHandler.Master.Distracted)
            {
                SpriteHandler.NavMeshAgent.speed = 0f;
            }
            else
            {
                // Speed is scaled by Performance; example: Speed 3 and Performance 0.5 give 1.5,
                // and a Performance of 0 gives 0.
                if (SpriteHandler.Master.Cargo == CargoTypes.None)
                {
                    SpriteHandler.NavMeshAgent.speed = SpriteHandler.Master.Speed * SpriteHandler.Master.Performance;
                }
                else
                {
                    SpriteHandler.NavMeshAgent.speed = SpriteHandler.Master.SpeedWithCargo * SpriteHandler.Master.Performance;
                }
            }
        }





        // The selection ring follows Selected for every master type except DistractingFemale and
        // NervousKing, whose renderer is left as it is.
        if (!(SpriteHandler.Master is DistractingFemale) && !(SpriteHandler.Master is NervousKing))
            SpriteHandler.SelectionIndicatorRenderer.enabled = SpriteHandler.Selected;



        }



		/// <summary>
		/// Doubles the agent's speed for two seconds, marks the sprite Touched, then writes back
		/// the speed it had before.
		/// </summary>
		public void StopSprite()
		{
			StartCoroutine(stopSprite());
		}
		
		private IEnumerator stopSprite()
		{
				// Doubling leaves a speed of 0 unchanged, so an agent that is already stopped is
				// skipped; example: 2 becomes 4, then returns to 2.
				float newSpeed = SpriteHandler.NavMeshAgent.speed * 2f;
				if (SpriteHandler.NavMeshAgent.speed != newSpeed)
				{
						float initSpeed = SpriteHandler.NavMeshAgent.speed;
						SpriteHandler.NavMeshAgent.speed = newSpeed;
						SpriteHandler.Touched = true;
						yield return waitForSeconds_2;
						SpriteHandler.NavMeshAgent.speed = initSpeed;
				}
				
			
		}

    /// <summary>
    /// Adds one step every 0.1 s until the radius reaches NMARadius; there is no clamp, so the last
    /// step can overshoot by up to one step.
    /// </summary>
    private IEnumerator NMARadiusGrow()
    {
        yield return waitForSeconds_01;

        while (SpriteHandler.NavMeshAgent.radius < NMARadius)
        {
            SpriteHandler.NavMeshAgent.radius = SpriteHandler.NavMeshAgent.radius + NMARadiusFraction;
            yield return waitForSeconds_01;
        }

            
        

    }

    private IEnumerator NMARadiusShrink()
    {
        yield return waitForSeconds_01;

        while (SpriteHandler.NavMeshAgent.radius > 0.1f)
        {
            SpriteHandler.NavMeshAgent.radius = SpriteHandler.NavMeshAgent.radius - NMARadiusFraction;
            yield return waitForSeconds_01;
        }

        // Snaps to exactly 0.1 after the loop, the value derermineObstacleAvoidanceType tests
        // before growing.
        SpriteHandler.NavMeshAgent.radius = 0.1f;
    }

    /// <summary>
    /// Maps the x and z velocity each to -1, 0 or 1 with a 0.25 dead zone, and ignores y; example:
    /// (0.4, 0, -0.1) gives (1, 0, 0).
    /// </summary>
    public Vector3 GetMovementDirection()
    {
        float x = SpriteHandler.NavMeshAgent.velocity.x;
        float z = SpriteHandler.NavMeshAgent.velocity.z;

        Vector3 currentMovement = new Vector3(0, 0, 0); // stand

        if (x > 0.25f)
        {
            currentMovement += Vector3.right;
        }
        else if (x < -0.25f)
        {
            currentMovement += Vector3.left;

        }
        if (z > 0.25f)
        {
            currentMovement += Vector3.forward;

        }
        else if (z < -0.25f)
        {
            currentMovement += Vector3.back;

        }

        return currentMovement;
    }

    /// <summary>
    /// Action triggers (the default) always fire and set ActionTime by kind. Non-action triggers
    /// fire unconditionally when fury is at its maximum and the master is not distracted. Otherwise
    /// they fire only when no action is running and the animation actually changes.
    /// </summary>
    public void SetTriggerIfRequired(AnimationParameters animationParameters, bool isActionAnimation = true)
    {

        if (isActionAnimation || (SpriteHandler.Master.Fury == SpriteHandler.Master.MaxFury && !SpriteHandler.Master.Distracted))
        {
            
            if (isActionAnimation)
            {

                // The previous animation is saved only when no action is running, so a chain of
                // actions still restores the animation from before the first one.
                if (ActionTime <= 0f)
                {

                    AnimationParametersBeforeAction = CurrentAnimationParameters;
                }



				if (animationParameters == AnimationParameters.ActionsVampire){
					ActionTime = GameLoop.Instance.Balance.VampirismActionTime;
				} else if (animationParameters == AnimationParameters.ActionsVampireEnd){
					ActionTime = GameLoop.Instance.Balance.VampirismEndActionTime;
				} else {
                    ActionTime = GameLoop.Instance.Balance.ActionTime;
				}

                

            }

            SpriteHandler.NavMeshAgent.velocity = Vector3.zero; // if we don't reset velocity, movement happens along with actions, for some reason
            SpriteHandler.NavMeshAgent.speed = 0; // just in case
            SpriteHandler.SpriteAnimator.SetTrigger(animationParameters.ToString());
            PlayAnimationSound(animationParameters);
            CurrentAnimationParameters = animationParameters;
            

        }
        else if (ActionTime <= 0f && animationParameters != CurrentAnimationParameters) // minimize calls
        {
            // Skipping repeats avoids restarting the same animation and its sound on every 0.25 s
            // tick.
            SpriteHandler.SpriteAnimator.SetTrigger(animationParameters.ToString());
            CurrentAnimationParameters = animationParameters;
            PlayAnimationSound(animationParameters);
        }
    }

    private void PlayAnimationSound(AnimationParameters animationParameters)
    {
        AudioController AC = GameLoop.Instance.AudioController;
        // The current sound is stopped first, so an animation without a clip leaves the unit
        // silent.
        audioSource.Stop();
        switch (animationParameters)
        {

            case AnimationParameters.Work:
                // The Work clip is chosen by the master's type; if several checks match, the last
                // one wins. A null or empty clip array gives no clip.
                if (SpriteHandler.Master is Builder)
                {

                    audioSource.clip = AC.WorkBuilder != null && AC.WorkBuilder.Length != 0 ? AC.WorkBuilder[UnityEngine.Random.Range(0, AC.WorkBuilder.Length)] : null;
                }
                if (SpriteHandler.Master is Cook)
                {
                    audioSource.clip = AC.WorkCook != null && AC.WorkCook.Length != 0 ? AC.WorkCook[UnityEngine.Random.Range(0, AC.WorkCook.Length)] : null;
                }
                if (SpriteHandler.Master is Fisher)
                {
                    audioSource.clip = AC.WorkFisher != null && AC.WorkFisher.Length != 0 ? AC.WorkFisher[UnityEngine.Random.Range(0, AC.WorkFisher.Length)] : null;
                }
                if (SpriteHandler.Master is IceDealer)
                {
                    audioSource.clip = AC.WorkIceDealer != null && AC.WorkIceDealer.Length != 0 ? AC.WorkIceDealer[UnityEngine.Random.Range(0, AC.WorkIceDealer.Length)] : null;
                }
                if (SpriteHandler.Master is IceHandler)
                {
                    audioSource.clip = AC.WorkIceHandler != null && AC.WorkIceHandler.Length != 0 ? AC.WorkIceHandler[UnityEngine.Random.Range(0, AC.WorkIceHandler.Length)] : null;
                }
                if (SpriteHandler.Master is MeteoriteCatcher)
                {
                    audioSource.clip = AC.WorkMeteoriteCatcher != null && AC.WorkMeteoriteCatcher.Length != 0 ? AC.WorkMeteoriteCatcher[UnityEngine.Random.Range(0, AC.WorkMeteoriteCatcher.Length)] : null;
                }
                if (SpriteHandler.Master is Vendor)
                {
                    audioSource.clip = AC.WorkVendor != null && AC.WorkVendor.Length != 0 ? AC.WorkVendor[UnityEngine.Random.Range(0, AC.WorkVendor.Length)] : null;
                }
                break;

            case AnimationParameters.Walk:
                audioSource.clip = AC.Walk != null && AC.Walk.Length != 0 ? AC.Walk[UnityEngine.Random.Range(0, AC.Walk.Length)] : null;
                break;

            case AnimationParameters.FuryStart:
                audioSource.clip = AC.FuryStart != null && AC.FuryStart.Length != 0 ? AC.FuryStart[UnityEngine.Random.Range(0, AC.FuryStart.Length)] : null;
                break;

            case AnimationParameters.FuryStop:
                audioSource.clip = AC.FuryStop != null && AC.FuryStop.Length != 0 ? AC.FuryStop[UnityEngine.Random.Range(0, AC.FuryStop.Length)] : null;
                break;


            case AnimationParameters.StandSleep:
                audioSource.clip = AC.Sleep != null && AC.Sleep.Length != 0 ? AC.Sleep[UnityEngine.Random.Range(0, AC.Sleep.Length)] : null;
                break;

            case AnimationParameters.WorkSleep:
                audioSource.clip = AC.Sleep != null && AC.Sleep.Length != 0 ? AC.Sleep[UnityEngine.Random.Range(0, AC.Sleep.Length)] : null;
                break;

            case AnimationParameters.Stand:
                audioSource.clip = AC.Stand != null && AC.Stand.Length != 0 ? AC.Stand[UnityEngine.Random.Range(0, AC.Stand.Length)] : null;
                break;

            default:
                audioSource.clip = null;
                break;
        }

        if (audioSource.clip != null)
        {
            audioSource.Play();
        }
    }

    private void setSpriteAnimation()
        {


		// Units with Performance 0 or below get no facing or animation changes.
		if (SpriteHandler.Master.Performance > 0f) // no animation for dead units
		{

			

			// some unit types are exceptions from general animation rules
			if (SpriteHandler.Master != null && SpriteHandler.Master is DistractingFemale)
			{
                // DistractingFemale only has its facing updated; its animation is never changed
                // here.
                if (SpriteHandler.NavMeshAgent.velocity.magnitude >= 0.005f)
                {
                
                    if (lastPosition.x < SpriteHandler.NavMeshAgent.nextPosition.x)
                    {

                        // Flips only when the x change exceeds 0.0075; example: last x 1.000 and
                        // next x 1.005 does nothing, while 1.010 calls FlipSpriteOnX(true).
                        if (Mathf.Abs(lastPosition.x - SpriteHandler.NavMeshAgent.nextPosition.x) > 0.0075f)
                        {
                            SpriteHandler.FlipSpriteOnX(true);
                        }
                    }
                    else if (lastPosition.x > SpriteHandler.NavMeshAgent.nextPosition.x)
                    {
                        if (Mathf.Abs(lastPosition.x - SpriteHandler.NavMeshAgent.nextPosition.x) > 0.0075f)
                        {
                            SpriteHandler.FlipSpriteOnX(false);
                        }

                    }
                }
            }
			else
			{
				// A unit whose speed is 0 keeps its current animation and facing.
				if (SpriteHandler.NavMeshAgent.speed == 0f) // unit can't move
				{
					// perform nothing
				}
				else // unit can move
				{
                
                    if (SpriteHandler.NavMeshAgent.velocity.magnitude >= 0.005f)
                    {
                    
                        if (lastPosition.x < SpriteHandler.NavMeshAgent.nextPosition.x)
                        {
                            if (Mathf.Abs(lastPosition.x - SpriteHandler.NavMeshAgent.nextPosition.x) > 0.0075f)
                            {
                                SpriteHandler.FlipSpriteOnX(true);
                            }
                        }
                        else if (lastPosition.x > SpriteHandler.NavMeshAgent.nextPosition.x)
                        {
                            if (Mathf.Abs(lastPosition.x - SpriteHandler.NavMeshAgent.nextPosition.x) > 0.0075f)
                            {
                                SpriteHandler.FlipSpriteOnX(false);
                            }


                        }


                        // Walk and Stand are skipped at maximum fury, so the fury animations are
                        // not replaced.
                        if (SpriteHandler.Master.Fury != SpriteHandler.Master.MaxFury)
                        {
                            SetTriggerIfRequired(AnimationParameters.Walk, false);
                        }
                       
                    }
                    else if (SpriteHandler.NavMeshAgent.velocity.magnitude == 0) // unit has velocity of 0 - standing still
                    {
                        if (SpriteHandler.Master.Fury != SpriteHandler.Master.MaxFury)
                        {
                            SetTriggerIfRequired(AnimationParameters.Stand, false);
                        }

                    }

                }
            }

          
        }
        // Updated every tick, even for units with Performance 0 or below, so each comparison uses
        // the position from 0.25 s earlier.
        lastPosition = transform.position;
    }
}
