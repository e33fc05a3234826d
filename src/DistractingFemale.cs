/*
 * Drives a visiting character who wanders, pulls every other non-leaving employee toward her, and
 * has to be talked away. Each AI call recomputes her performance and counts down WillPower. It
 * then opens a conversation when she is touched, walks her out, or keeps distracting the others.
 * Each accepted conversation raises touchCount through onOk; once it passes Iterations, or
 * WillPower runs out, everyone is sent back and she heads to the entrance. When the active scene
 * has build index 14, she also holds the last unit in the list at her side.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class DistractingFemale : Employee {
    private int touchCount = 1;
    public int Iterations = 4;
    private float baseSpeed;
    private UnityEngine.Events.UnityAction onOk;
    private bool end = false;
    private Employee heldEmployee;

    private AudioSource distractingFemaleAudioSource;

    public DistractingFemale(SpriteHandler spriteHandler) {
        SpriteHandler = spriteHandler;
        Task = Tasks.Wander;
        SpriteHandler.WanderingAI.enabled = true;
        SpriteHandler.WanderingAI.WanderRadius = 60;
        SpriteHandler.WanderingAI.Threshold = 3f;
        SpriteHandler.SpriteBehaviour.NMARadius = GameLoop.Instance.Balance.NMARadius/100.0f;
        SpriteHandler.SpriteBehaviour.NMARadius = GameLoop.Instance.Balance.NMARadius/1000.0f;
        baseSpeed = SpriteHandler.NavMeshAgent.speed;
        WillPower = GameLoop.Instance.Balance.DistractingFemaleLifeSpan;

        // Runs when OK is pressed in the conversation. With Iterations 4, the fourth accepted talk
        // makes touchCount 5 and ends the event.
        onOk = delegate() {
            touchCount++;
            Performance += 0.5f;
            if(touchCount > Iterations) {
                DismissEveryone();
                Leave();
            }
        };

        GameLoop.Instance.ClearSelection();

        distractingFemaleAudioSource = spriteHandler.UnitObj.GetComponent<AudioSource>();
        distractingFemaleAudioSource.loop = true;
        distractingFemaleAudioSource.playOnAwake = false;
        // A looping 3D sound whose volume falls linearly from full at 1 unit to silent at 55,
        // scaled by the saved SFX volume.
        distractingFemaleAudioSource.volume = PlayerPrefs.GetFloat("SFXVolume", 1f);
        distractingFemaleAudioSource.spatialBlend = 1.0f;
        distractingFemaleAudioSource.maxDistance = 55;
        distractingFemaleAudioSource.minDistance = 1f;
        distractingFemaleAudioSource.dopplerLevel = 0.0f;
        distractingFemaleAudioSource.spread = 0.0f;
        distractingFemaleAudioSource.rolloffMode = AudioRolloffMode.Linear;
        distractingFemaleAudioSource.clip = GameLoop.Instance.AudioController.DistractingFemale;
        distractingFemaleAudioSource.Play();

        if(SceneManager.GetActiveScene().buildIndex == 14)
        {
            heldEmployee = GameLoop.Instance.Units[GameLoop.Instance.Units.Count - 1];
        }
        
    }

    public override void AI() {

        if(heldEmployee != null && touchCount <= Iterations)
        {
            heldEmployee.ClearReservation();
            heldEmployee.Distracted = true;
            heldEmployee.SpriteHandler.NavMeshAgent.SetDestination(SpriteHandler.UnitObj.transform.position);
            UnitStatusManager.DetermineSetAndShowStatusImage(heldEmployee);
        }

        // Recomputed on every call from touchCount, so it replaces the +0.5 added in onOk:
        // touchCount 1 gives 3 and touchCount 5 gives 7.
        Performance = (1f + (float)touchCount/2.0f)*2;

        // WillPower drops by one per AI call; at zero she leaves unless the talks are already
        // done or she is already leaving.
        if(WillPower > 0) {
            WillPower--;
        } else if(touchCount <= Iterations && Task != Tasks.Leave) {
            // touchCount is set to Iterations rather than above it, so DistractingFemaleSuccess
            // stays false when she later leaves.
            touchCount = Iterations;
            DismissEveryone();
            Leave();
        }

        if(SpriteHandler.Touched && touchCount <= Iterations && Task != Tasks.Leave) {
            if(SceneManager.GetActiveScene().buildIndex == 14)
            {
                // The held employee is released before Leave, so it is not sent to the entrance
                // with her.
                heldEmployee = null;
                DismissEveryone();
                Leave();
            }
            else
            {
                // The dialogue keys are picked by touchCount, so the first talk uses df_pl_1 and
                // df_df_1.
                GameLoop.Instance.ConversationDialog.Show(GameLoop.Instance.ML.GetStringEx("df_pl_" + touchCount), GameLoop.Instance.ML.GetStringEx("df"), GameLoop.Instance.ML.GetStringEx("df_df_" + touchCount), true, onOk);
            }
            
        } else if(Task == Tasks.Leave) {
            SpriteHandler.WanderingAI.enabled = false;
            // end makes sure the success and finished flags are set only on the first call after
            // leaving starts.
            if(!end) {
                if(touchCount > Iterations) {
                    GameLoop.Instance.DistractingFemaleSuccess = true;
                }
                GameLoop.Instance.Event1Finished = true;
                end = true;
            }
            Leave();
        } else {
            DistractEveryone();
        }
    }

    /// <summary>
    /// The first call sets the entrance as destination and switches Task to Leave. Later calls wait
    /// for arrival. With a held employee they also wait until it is within 1 unit, then clear both
    /// tasks and show the info dialog.
    /// </summary>
    public void Leave() {
        if(SpriteHandler != null && Task != Tasks.Leave) {
            SpriteHandler.NavMeshAgent.destination = Destinations.Entrance.position;
            Task = Tasks.Leave;

            if(heldEmployee != null)
            {
                heldEmployee.SpriteHandler.NavMeshAgent.SetDestination(Destinations.Entrance.position);
            }

        } else if(SpriteHandler.ReachedDestination()) {

            if(heldEmployee != null)
            {
                if (heldEmployee.SpriteHandler.ReachedDestinationThreshold(1))
                {
                    heldEmployee.Task = Tasks.None;
                    Task = Tasks.None;

                    GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("SL_Female_2"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null);
                }
            }
            else
            {
                Task = Tasks.None;
            }
        }
    }

    private void DistractEveryone() {
        List<Employee> units = GameLoop.Instance.Units;
        int i = units.Count;
        // Walks the list from its end. DistractingFemale units and leaving units are marked not
        // distracted; every other unit drops its reservation and is sent to her current position.
        while(i-- > 0) {
            if(!(units[i] is DistractingFemale) && units[i].Task != Tasks.Leave) {
                units[i].ClearReservation();
                units[i].Distracted = true;
                units[i].SpriteHandler.NavMeshAgent.SetDestination(SpriteHandler.UnitObj.transform.position);
                UnitStatusManager.DetermineSetAndShowStatusImage(units[i]);
            } else {
                units[i].Distracted = false;
            }
        }
    }

    private void DismissEveryone() {
        SpriteHandler.WanderingAI.enabled = false;
        List<Employee> units = GameLoop.Instance.Units;
        int i = units.Count;
        while(i-- > 0) {
            // Returns each other non-leaving unit to its previous destination. The held employee
            // is skipped, so it stays beside her.
            if(!(units[i] is DistractingFemale) && units[i].Task != Tasks.Leave && !units[i].Equals(heldEmployee)) {
                units[i].Distracted = false;
                units[i].SpriteHandler.SetDestination(units[i].PreviousLogicalDestination);
                UnitStatusManager.DetermineSetAndShowStatusImage(units[i]);
            }
        }
    }

    public override void Work() {
        //XP so far the work is determined by the unit itself - just wandering around!
    }

}
