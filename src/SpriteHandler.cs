using System;
using UnityEngine;
using UnityEngine.AI;

// See all data regarding a single unit entity; Sets a unit object up and handles it
public class SpriteHandler
{
    /// <summary>
    /// The unit name; This defines the unit type
    /// </summary>
    public string Name;
    /// <summary>
    /// The Unity NavMeshAgent component
    /// </summary>
    public NavMeshAgent NavMeshAgent;
    /// <summary>
    /// Unit sprite renderer
    /// </summary>
    public SpriteRenderer SpriteRenderer;
    /// <summary>
    /// HUD unit background sprite renderer
    /// </summary>
    public SpriteRenderer BackgroundHUDRenderer;
    /// <summary>
    /// HUD current action sprite renderer
    /// </summary>
    public SpriteRenderer StatusSpriteRenderer;
    /// <summary>
    /// HUD unit is selected sprite renderer
    /// </summary>
    public SpriteRenderer SelectionIndicatorRenderer;
    /// <summary>
    /// HUD stars sprite renderer
    /// </summary>
    public SpriteRenderer StarsRenderer;
    /// <summary>
    /// HUD furu sprite renderer
    /// </summary>
    public SpriteRenderer FuryRenderer;
    // HUD lock sprite
    public SpriteRenderer Lock1SpriteRenderer;
    // HUD 2nd lock sprite
    public SpriteRenderer Lock2SpriteRenderer;

    /// <summary>
    /// Unit primary(center) object
    /// </summary>
    public GameObject UnitObj;
    /// <summary>
    /// Unit secondary(parent) sprite object
    /// </summary>
    public GameObject SpriteObj;
    /// <summary>
    /// Unit previous destination
    /// </summary>
    public Vector3 PreviousDestination;
    /// <summary>
    /// Did user touch the unit
    /// </summary>
    public bool Touched = false;
    /// <summary>
    /// Z axis offset
    /// </summary>
    public const float ZAxisOffset = 1f;
    /// <summary>
    /// Unit animator
    /// More info on that: http://docs.unity3d.com/ScriptReference/Animator.Play.html
    /// </summary>
    public Animator SpriteAnimator;
    /// <summary>
    /// Unit's ID
    /// </summary>
    public int ID;
    /// <summary>
    /// Reposition lock 1 obj
    /// </summary>
    public GameObject Lock1Obj;
    /// <summary>
    /// Reposition lock 2 obj
    /// </summary>
    public GameObject Lock2Obj;
    /// <summary>
    /// Unit sprite behaviour
    /// </summary>
    public SpriteBehaviour SpriteBehaviour;
    /// <summary>
    /// Unit's current animation
    /// // more info: http://docs.unity3d.com/ScriptReference/Animator.Play.html
    /// </summary>
    public AnimationParameters CurrentAnimation = AnimationParameters.Stand;
    /// <summary>
    /// Is this unit selected
    /// </summary>
    public bool Selected = false;
    /// <summary>
    /// Wandering AI
    /// </summary>
    public WanderingAI WanderingAI;
    /// <summary>
    /// Unit's worker position; Or master/employee position, if you prefer
    /// </summary>
    public string LocalizedPosition;

    public Sprite Background;
    public Sprite AngryBackground;

    public int StatusFrameIndex;

    public Employee Master;

    private Sprite selected;
    private Sprite[] pointsYellow;
    private Sprite[] pointsRed;

    private GameObject backgroundHUD;
    private GameObject statusObj;
    private GameObject stars;
    private GameObject fury;
    private GameObject selObj;

    // Sprite scale
    private float spriteScale = 1.8333334f;

    /// <summary>
    /// Default constructor for a SpriteHandler unit
    /// </summary>
    /// <param name="name">Unit's name; Defines it's type</param>
    /// <param name="position">Spawn position</param>
    /// <param name="selectedImage">Unit's selected - indicator</param>
    /// <param name="backgroundImage">Unit's HUD background</param>
    /// <param name="angryBackgroundImage">Unit's HUD background in case there is negative fury to be displayed</param>
    /// <param name="lockImage">Lock HUD sprite</param>
    /// <param name="pointsYellow">Sprites that display amount of earned "achieved goals" points</param>
    /// <param name="pointsRed">Sprites that display amount of earned rage points; Sprites could also be inverted to goals points</param>
    /// <param name="spriteRuntimeAnimatorController">Unit's animator controller</param>
    public SpriteHandler(string name, Vector3 position, Sprite selectedImage, Sprite backgroundImage, Sprite angryBackgroundImage, Sprite lockImage, Sprite[] pointsYellow, Sprite[] pointsRed, RuntimeAnimatorController spriteRuntimeAnimatorController, int id)
    {
        selected = selectedImage;
        Background = backgroundImage;
        AngryBackground = angryBackgroundImage;
        this.pointsYellow = pointsYellow;
        this.pointsRed = pointsRed;
        this.ID = id;
        this.Name = name;

        // Instantiate new parent unit GameObject
        UnitObj = new GameObject(Name);
        // The sphere is the body collider; the box below is offset 3.3 along Z so that it covers
        // the HUD strip drawn above the unit, and that strip can be hit by a raycast as well.
        SphereCollider unitCollider = UnitObj.AddComponent<SphereCollider>();
        unitCollider.radius = 2f;

        BoxCollider unitBoxCollider = UnitObj.AddComponent<BoxCollider>();
        unitBoxCollider.center = new Vector3(0f, 0f, 3.3f);
        unitBoxCollider.size = new Vector3(7f, 1f, 3f);

        // Add the unit navmesh agent component
        NavMeshAgent = UnitObj.AddComponent<NavMeshAgent>();

        // Zero angular speed keeps the agent from turning the unit object, so facing is handled
        // only by flipping the sprite's X scale in FlipSpriteOnX.
        NavMeshAgent.angularSpeed = 0;

        // Use low quality obstacle avoidance
        NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

        // Area mask 17 sets bits 0 and 4 together, so the agent can walk only on those two NavMesh
        // areas; box placement in SuperBoxController samples bit 4 (mask 16) alone.
        NavMeshAgent.areaMask = 17;
        NavMeshAgent.radius = GameLoop.Instance.Balance.NMARadius;
        // Warp places the agent on the NavMesh at the spawn point; setting transform.position
        // instead would leave the agent's internal position out of sync.
        NavMeshAgent.Warp(position);

        AudioSource source = UnitObj.AddComponent<AudioSource>();
        source.loop = true;
        source.playOnAwake = false;
        // Volume is read once at creation, so later changes to the SFXVolume preference do not
        // reach units that already exist.
        source.volume = PlayerPrefs.GetFloat("SFXVolume", 1f);
        // Fully 3D sound with linear rolloff: full volume within 1 unit, fading to silence at 55
        // units from the listener.
        source.spatialBlend = 1f;
        source.maxDistance = 55f;
        source.minDistance = 1f;
        source.dopplerLevel = 0f;
        source.spread = 0f;
        source.rolloffMode = AudioRolloffMode.Linear;

        // Add and create a new unit sprite object; It will be a parent for all other units
        SpriteObj = new GameObject("Sprite");
        SpriteRenderer = SpriteObj.AddComponent<SpriteRenderer>();
        SpriteRenderer.sprite = null;
        SpriteRenderer.sortingOrder = 1;
        SpriteAnimator = SpriteObj.AddComponent<Animator>();
        SpriteAnimator.runtimeAnimatorController = spriteRuntimeAnimatorController;
        // With CullUpdateTransforms, animation still runs off screen but transform writes are
        // skipped, so sprite frames may lag when the unit scrolls back into view.
        SpriteAnimator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;

        // Initial details
        SpriteObj.transform.parent = UnitObj.transform;
        // Sprites face +Z by default; rotating 90 degrees on X lays them flat for the top-down
        // camera. Every HUD child below gets the same rotation.
        SpriteObj.transform.Rotate(new Vector3(90f, 0, 0));
        // FlipSpriteOnX rebuilds this scale with its sign flipped, so spriteScale must stay the
        // one source of the sprite's size.
        SpriteObj.transform.localScale = new Vector3(spriteScale, spriteScale, 1f);
        SpriteObj.transform.localPosition = new Vector3(0, 0, ZAxisOffset);

        // Create HUD objects;

        // HUD background
        backgroundHUD = new GameObject("BackgroundHUD");
        BackgroundHUDRenderer = backgroundHUD.AddComponent<SpriteRenderer>();
        BackgroundHUDRenderer.sprite = backgroundImage;
        // Sorting orders: background -3 (locks too), then status, stars, fury and selection at -2,
        // and the unit sprite at 1, which keeps the figure drawn above its HUD.
        BackgroundHUDRenderer.sortingOrder = -3;
        backgroundHUD.transform.parent = UnitObj.transform;
        backgroundHUD.transform.Rotate(new Vector3(90f, 0, 0));
        // Default parent unit scale is 3, this means we need to scale down child hud background to fight it
        backgroundHUD.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        backgroundHUD.transform.localPosition = new Vector3(0, 0, 3.25f);

        // HUD status
        statusObj = new GameObject("StatusHUD");
        StatusSpriteRenderer = statusObj.AddComponent<SpriteRenderer>();
        StatusSpriteRenderer.sprite = null;
        StatusSpriteRenderer.sortingOrder = -2;
        statusObj.transform.parent = UnitObj.transform;
        statusObj.transform.Rotate(new Vector3(90f, 0, 0));
        // Default parent unit scale is 3, this means we need to scale down child hud background to fight it
        statusObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        statusObj.transform.localPosition = new Vector3(1.75f, 0, 3.25f);

        // Lock1 HUD
        Lock1Obj = new GameObject("Lock1HUD");
        Lock1SpriteRenderer = Lock1Obj.AddComponent<SpriteRenderer>();
        Lock1SpriteRenderer.sprite = lockImage;
        Lock1SpriteRenderer.sortingOrder = -3;
        Lock1Obj.transform.parent = UnitObj.transform;
        Lock1Obj.transform.Rotate(new Vector3(90f, 0, 0));
        Lock1Obj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        // The two locks sit at Z 3.542 and 2.8, on the same rows as stars (3.55) and fury (2.825),
        // at a slightly different X.
        Lock1Obj.transform.localPosition = new Vector3(-1.621f, 0, 3.542f);
        Lock1Obj.SetActive(false);

        // Lock2 HUD
        Lock2Obj = new GameObject("Lock2HUD");
        Lock2SpriteRenderer = Lock2Obj.AddComponent<SpriteRenderer>();
        Lock2SpriteRenderer.sprite = lockImage;
        Lock2SpriteRenderer.sortingOrder = -3;
        Lock2Obj.transform.parent = UnitObj.transform;
        Lock2Obj.transform.Rotate(new Vector3(90f, 0, 0));
        Lock2Obj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        Lock2Obj.transform.localPosition = new Vector3(-1.621f, 0, 2.8f);
        Lock2Obj.SetActive(false);

        // HUD stars
        stars = new GameObject("Stars");
        StarsRenderer = stars.AddComponent<SpriteRenderer>();
        // pointsYellow and pointsRed must each hold at least 6 sprites, indices 0 to 5, because
        // SetStarsAndFury clamps to 5 and uses the value directly as the index.
        StarsRenderer.sprite = pointsYellow[0];
        StarsRenderer.sortingOrder = -2;
        stars.transform.parent = UnitObj.transform;
        stars.transform.Rotate(new Vector3(90f, 0, 0));
        stars.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        stars.transform.localPosition = new Vector3(-1.2f, 0, 3.55f);

        // HUD fury
        fury = new GameObject("Fury");
        FuryRenderer = fury.AddComponent<SpriteRenderer>();
        FuryRenderer.sprite = pointsRed[0];
        FuryRenderer.sortingOrder = -2;
        fury.transform.parent = UnitObj.transform;
        fury.transform.Rotate(new Vector3(90f, 0, 0));
        fury.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        fury.transform.localPosition = new Vector3(-1.2f, 0, 2.825f);

        // Unit selection indicator HUD object
        selObj = new GameObject("Selection_Indicator");
        SelectionIndicatorRenderer = selObj.AddComponent<SpriteRenderer>();
        SelectionIndicatorRenderer.sprite = selectedImage;
        SelectionIndicatorRenderer.sortingOrder = -2;
        selObj.transform.parent = UnitObj.transform;
        selObj.transform.Rotate(new Vector3(90f, 0, 0));
        selObj.transform.localPosition = new Vector3(0, 0, -0.5f);
        SelectionIndicatorRenderer.enabled = false;

        // Storage.Positions must contain at least one entry, since the constructor reads index 0
        // as the starting previous destination.
        PreviousDestination = GameLoop.Instance.Storage.Positions[0].ToVector3();

        // The behaviours are added last so that every field they read through SpriteHandler is
        // already set when they are attached.
        this.SpriteBehaviour = UnitObj.AddComponent<SpriteBehaviour>();
        this.SpriteBehaviour.SpriteHandler = this;

        this.WanderingAI = UnitObj.AddComponent<WanderingAI>();
        this.WanderingAI.SpriteHandler = this;
        // Wandering stays off until something enables it, so a new unit does not wander away on
        // its own.
        this.WanderingAI.enabled = false;
    }

    /// <summary>
    /// Sets unit's master
    /// </summary>
    /// <param name="master">Unit's new master</param>
    public void SetMaster(Employee master)
    {
        Master = master;

        // These two master types show no HUD. The destroyed objects stay referenced by the public
        // renderers, so a later SetStarsAndFury on such a unit would touch destroyed components.
        if(Master is DistractingFemale || Master is NervousKing)
        {
            // Disable all HUD and related objects
            GameObject.Destroy(backgroundHUD);
            GameObject.Destroy(statusObj);
            GameObject.Destroy(stars);
            GameObject.Destroy(fury);
            GameObject.Destroy(selObj);
        }

        // Extra info of master goes here
        Master.Speed = NavMeshAgent.speed;
        Master.SpeedWithCargo = NavMeshAgent.speed / 2;

        // The master's type name is the localization key, so renaming an Employee subclass also
        // changes the text lookup.
        LocalizedPosition = GameLoop.Instance.ML.GetStringEx(Master.GetType().ToString()).ToUpper();
    }

    /// <summary>
    /// Sets unit's stars and fury points
    /// Stars - What unit did not fulfill
    /// Fury - Unit's upcoming unpleasant action
    /// Max amount for each is 5 and sprites have to be inverted if needed
    /// Current values are set to be white for goals and red for rage points,
    /// hope to find a suitable sprites in the future to replace these
    /// </summary>
    /// <param name="starsAmmount">Ammount of stars</param>
    /// <param name="furyAmmount">Amount of fury stars</param>
    public void SetStarsAndFury(int starsAmmount, int furyAmmount)
    {
        // Clamping to 0 to 5 keeps the value a valid index into the six-sprite arrays; for example
        // 7 stars shows sprite 5 and -1 fury shows sprite 0.
        starsAmmount = Mathf.Clamp(starsAmmount, 0, 5);
        furyAmmount = Mathf.Clamp(furyAmmount, 0, 5);

        FuryRenderer.sprite = pointsRed[furyAmmount];
        StarsRenderer.sprite = pointsYellow[starsAmmount];

        // The header is refreshed on every change, so a call made before the header exists fails.
        GameLoop.Instance.HeaderControllerEx.UpdateSelectionData();
    }

    /// <summary>
    /// Flip unit's sprite on horizontal axis
    /// </summary>
    /// <param name="left">Flip left</param>
    public void FlipSpriteOnX(bool left)
    {
        int direction = 1;

        if (left)
        {
            direction = -1;
        }

        SpriteObj.transform.localScale = new Vector3(spriteScale * direction, spriteScale, 1f);
    }

    /// <summary>
    /// Does unit reach his destination object
    /// </summary>
    /// <returns>Return true if unit has reached his destination</returns>
    public bool ReachedDestination()
    {
        // Distance is measured in 3D between the unit root and the agent destination, so a height
        // offset larger than 0.1 keeps this false.
        return Vector3.Distance(UnitObj.transform.position, NavMeshAgent.destination) < 0.1f;
    }

    /// <summary>
    /// Does unit reach his destination object with defined treshold
    /// This is needed to check if unit has arrived in purpos on return to cabin, because of the overcrowding of units in cabin area
    /// </summary>
    /// <returns>Return true if unit has reached his destination</returns>
    public bool ReachedDestinationThreshold(float threshold)
    {
        return Vector3.Distance(UnitObj.transform.position, NavMeshAgent.destination) < threshold;
    }

    /// <summary>
    /// Simple check if unit is sitting in tagret position
    /// </summary>
    /// <param name="destination"></param>
    /// <returns></returns>
    public bool CurrentlyAt(LogicalDestinations destination)
    {
        // When LogicalDestination is None, GetTargetSite receives None; what it returns for that
        // case decides whether site.Positions can be read here.
        Site site = Employee.GetTargetSite(Master.LogicalDestination);

        bool logicalSatisfies = Master.LogicalDestination == destination && ReachedDestination();
        bool positionSatisfies = false;

        // Position checks pass only while the assigned slot is still marked Occupied, so a slot
        // freed by ClearDestinationData makes CurrentlyAt return false.
        if (Master.PositionIndex >= 0 && (site.Positions.Length > Master.PositionIndex && site.Positions[Master.PositionIndex].Occupied))
        {
            positionSatisfies = Vector3.Distance(UnitObj.transform.position, site.Positions[Master.PositionIndex].ToVector3()) < 0.25f;
        }

        return logicalSatisfies && positionSatisfies;
    }

    /// <summary>
    /// Set unit's destination to nothing defined
    /// </summary>
    public void ClearDestinationData()
    {
        Site currentSite = Employee.GetTargetSite(Master.LogicalDestination);

        // A PositionIndex of -1 means no slot is held; the length check also guards against a site
        // whose slot list has shrunk.
        if (Master.PositionIndex > -1 && currentSite.Positions.Length > Master.PositionIndex)
        {
            currentSite.Positions[Master.PositionIndex].Occupied = false;
        }

        Master.PositionIndex = -1;
        // The previous logical destination is saved before being cleared, so callers can still
        // tell where the unit came from.
        Master.PreviousLogicalDestination = Master.LogicalDestination;
        Master.LogicalDestination = LogicalDestinations.None;
    }

    /// <summary>
    /// Sets unit's destination to parsed destinetion type
    /// </summary>
    /// <param name="newDestination">New destination</param>
    public void SetDestination(LogicalDestinations newDestination)
    {
        // Does unit have same destination? If not - proceed to changing it
        // Also do not allow user to set him as None
        if (Master.LogicalDestination != newDestination && newDestination != LogicalDestinations.None)
        {
            // Save previous destiantion and clear data
            PreviousDestination = NavMeshAgent.destination;
            // The old slot is released before searching, so the unit's own former slot can be
            // picked again if the site did not change.
            ClearDestinationData();

            // Evaluate the closest portal for this unit
            Site targetSite = Employee.GetTargetSite(newDestination);
            // The starting value of 1000 caps the search: a free slot farther away than that is
            // never chosen.
            float dist = 1000f;
            int index = -1;

            // Iterate through all target site positions
            for (int i = 0; i < targetSite.Positions.Length; i++)
            {
                // Is this target site position available
                if (!targetSite.Positions[i].Occupied)
                {
                    float currentDist = Vector3.Distance(UnitObj.transform.position, targetSite.Positions[i].ToVector3());

                    // Is this current site closest to our unit?
                    if (dist != 0 && dist > currentDist)
                    {
                        index = i;
                        dist = currentDist;
                    }
                }
            }

            if (index > -1)
            {
                if (NavMeshAgent.isActiveAndEnabled)
                {
                    // Apply evaluated destination
                    bool isPathable = NavMeshAgent.SetDestination(targetSite.Positions[index].ToVector3());

                    // Is destination pathable?
                    if (isPathable)
                    {
                        // Mark this position as occupied and save it to unit's data
                        targetSite.Positions[index].Occupied = true;
                        Master.PositionIndex = index;
                        Master.LogicalDestination = newDestination;
                    }
                }
            }
            else
            {
                Debug.LogWarning("No potential destination.");
            }
        }
    }
}
