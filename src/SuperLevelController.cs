/*
 * Runs a timed quest board with three active cargo delivery slots, a preview slot and random
 * interactive events. Start fills all four quests, then two repeating timers and a coroutine drive
 * everything. managedUpdate ticks each second: it drains the slots' time bonuses, rereads stored
 * cargo through Employee.GetTargetedCargoAmmountEx and recolors badges. regularUpdate hides or
 * replays the airship. When a slot is passed through PassQuest or its bonus runs out,
 * assignNewQuest moves the preview quest into that slot and rolls a new preview; passing also adds
 * the bonus to MaxGameCycles, removes the cargo and adds points.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the SuperLevel: 
///     - provides super quests and super bonus.
///     - Calculates the bonus with time.
/// </summary>
public class SuperLevelController : MonoBehaviour {

    #region Global Parameters
    [Header("References")]
    public Text PointsText;

    /// <summary>
    /// Each numbered group of widgets mirrors one slot: its cargo image, collected/required text,
    /// badge, remaining bonus and accept button. The Next group previews the quest that fills the
    /// next freed slot and has no button.
    /// </summary>
    public Text QuestText1;
    public Image QuestImage1;
    public Image QuestBadge1;
    public Text QuestTimeBonusText1;
    public Button AcceptBtn1;

    public Text QuestText2;
    public Image QuestImage2;
    public Image QuestBadge2;
    public Text QuestTimeBonusText2;
    public Button AcceptBtn2;

    public Text QuestText3;
    public Image QuestImage3;
    public Image QuestBadge3;
    public Text QuestTimeBonusText3;
    public Button AcceptBtn3;

    public Text QuestTextNext;
    public Image QuestImageNext;
    public Image QuestBadgeNext;
    public Text QuestTimeBonusTextNext;

    /// <summary>
    /// Indexed by the integer value of a CargoTypes, so it needs an entry at every value
    /// getNewRandomCargoType can return (1 to 6) and at the Meteorites value.
    /// </summary>
    public Sprite[] CargoSprites;
    public GameObject GameOverMenu;

    [Header("Prop References")]
    public GameObject Arrow;
    public GameObject AirShip;
    public GameObject RoyalParticles;
    public GameObject BoxPrefab;
    public GameObject UFOPrefab;
    public ParticleSystem SnowParticleSystem;
    public GameObject Walrus;
    /// <summary>
    /// InitiateInteractiveEvent picks an index from 0 to 4 into this array, so at least five points
    /// are needed.
    /// </summary>
    public Transform[] WalrusPoint;
    public SpriteRenderer StorageBuilding;
    /// <summary>
    /// Storage0 to Storage3 are the storage sprite's stages, which letItSnow steps up through while
    /// freezing and back down while thawing.
    /// </summary>
    public Sprite Storage0;
    public Sprite Storage1;
    public Sprite Storage2;
    public Sprite Storage3;
    public StorageCleaningController StorageCleaningController;
    public SphereCollider StorageSphereCollider;
    public GameObject ChiefGameObject;

    /// <summary>
    /// Holds the last walrus spawned by the Walrus event; each new one overwrites this reference.
    /// </summary>
    GameObject walrus;

    /// <summary>
    /// Cached waits reused by superLevelRoutine.
    /// </summary>
    WaitForSeconds waitForSeconds_05 = new WaitForSeconds(0.5f);
    WaitForSeconds waitForSeconds_2 = new WaitForSeconds(2.0f);

    [Header("Balance")]
    public float DifficultyPerTime = 0.25f;         // per minute
    public float StartupBonusFactor = 2.0f;      // startup bonus, devided by minutes
    public float Profit = 1.0f;

    /// <summary>
    /// Divided by the unit count in Start to give workForceFactor, so fewer units give larger time
    /// bonuses: 5 units give 5.0, 10 units give 2.5.
    /// </summary>
    const int efficiency = 25;
    private float workForceFactor;

    private static SuperLevelController superLevelControllerInstance;

    public static SuperLevelController Instance {
        get {
            return superLevelControllerInstance;
        }
    }

    /// <summary>
    /// Set only by the Yes callback of the opening dialog, and cleared after the last tutorial
    /// message.
    /// </summary>
    private bool showTutorial = false;

    private SLChiefController chiefController;
    /// <summary>
    /// Grows by requirement / 100 per passed quest, for example by 4 for a 400-unit quest.
    /// </summary>
    internal int BonusPoints = 0;

    private CargoTypes cargo1;
    private CargoTypes cargo2;
    private CargoTypes cargo3;
    private CargoTypes cargoNext;

    /// <summary>
    /// The first requirement is 300; every later one is 300, 400 or 500, since the int
    /// Random.Range(3, 6) excludes 6.
    /// </summary>
    private int cargoRequirement1;
    private int cargoRequirement2;
    private int cargoRequirement3;
    private int cargoRequirementNext;

    /// <summary>
    /// Shared output buffer for Employee.GetTargetedCargoAmmountEx. Only element 0 is read, and
    /// every call overwrites it, so it must be read straight after each call.
    /// </summary>
    private int[] targetedCargoAmmountEx = new int[2];

    /// <summary>
    /// Last amounts read for each quest's cargo, refreshed every second in managedUpdate.
    /// </summary>
    private int cargoCollected1;
    private int cargoCollected2;
    private int cargoCollected3;
    private int cargoCollectedNext;

    /// <summary>
    /// Blink colors: while a quest can be passed, managedUpdate alternates these with full white
    /// and green depending on the parity of GameCycles.
    /// </summary>
    private Color halfBaked = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    private Color halfBakedGreen = new Color(0.0f, 0.75f, 0.0f, 0.5f);

    /// <summary>
    /// Seconds of extra game time granted on passing, as computed by calculateTimeBonus.
    /// managedUpdate lowers slots 1 to 3 by 0.5 per tick, and a slot whose bonus drops below 1 is
    /// replaced. timeBonusNext is not lowered, so the preview keeps its value until it moves into a
    /// slot.
    /// </summary>
    private float timeBonus1;
    private float timeBonus2;
    private float timeBonus3;
    private float timeBonusNext;

    /// <summary>
    /// Time since level load at which the airship was last shown; regularUpdate hides it 6 s later.
    /// </summary>
    private float lastAirTime;

    /// <summary>
    /// Queues one more airship showing when a quest is passed while the airship has already been
    /// visible for 4 s or more.
    /// </summary>
    private bool oneMoreRun;

    /// <summary>
    /// Guards the nested managedUpdate call in assignNewQuest.
    /// </summary>
    private bool refreshingQuests;

    /// <summary>
    /// Set only when slot 1 is passed; superLevelRoutine polls it.
    /// </summary>
    private bool firstQuestPassed;

    private InteractiveEvents currentInteractiveEvent;
    #endregion

    /// <summary>
    /// The first instance to wake becomes Instance; later instances leave it unchanged.
    /// </summary>
    private void Awake() {
        if (superLevelControllerInstance == null) {
            superLevelControllerInstance = this;
        }
    }

    void Start() {
        GameLoop.Instance.QuestPassed = false;

        // Float division. Units.Count is read once here, so later changes in the unit count do not
        // change bonuses.
        workForceFactor = (float)efficiency / GameLoop.Instance.Units.Count;
        PointsText.text = BonusPoints.ToString();

        QuestBadge1.color = Color.white;
        QuestBadge2.color = Color.white;
        QuestBadge3.color = Color.white;
        QuestBadgeNext.color = Color.white;

        // The first quest is fixed at 300 Meteorites, which superLevelRoutine adds to storage, so
        // it can be passed from the start. The other three get distinct types, because
        // getNewRandomCargoType excludes the types already in slots 1 to 3.
        cargo1 = CargoTypes.Meteorites;
        cargo2 = getNewRandomCargoType();
        cargo3 = getNewRandomCargoType();
        cargoNext = getNewRandomCargoType();

        cargoRequirement1 = 300;
        cargoRequirement2 = UnityEngine.Random.Range(3, 6) * 100;
        cargoRequirement3 = UnityEngine.Random.Range(3, 6) * 100;
        cargoRequirementNext = UnityEngine.Random.Range(3, 6) * 100;

        QuestImage1.sprite = CargoSprites[(int)cargo1];
        QuestImage2.sprite = CargoSprites[(int)cargo2];
        QuestImage3.sprite = CargoSprites[(int)cargo3];
        QuestImageNext.sprite = CargoSprites[(int)cargoNext];

        Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo1);
        cargoCollected1 = targetedCargoAmmountEx[0];
        Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo2);
        cargoCollected2 = targetedCargoAmmountEx[0];
        Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo3);
        cargoCollected3 = targetedCargoAmmountEx[0];
        Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargoNext);
        cargoCollectedNext = targetedCargoAmmountEx[0];

        // Amounts are shown in hundreds with integer division; for example, 250 collected of 300
        // reads 2/3.
        QuestText1.text = (cargoCollected1 / 100).ToString() + "/" + (cargoRequirement1 / 100).ToString();
        QuestText2.text = (cargoCollected2 / 100).ToString() + "/" + (cargoRequirement2 / 100).ToString();
        QuestText3.text = (cargoCollected3 / 100).ToString() + "/" + (cargoRequirement3 / 100).ToString();
        QuestTextNext.text = (cargoCollectedNext / 100).ToString() + "/" + (cargoRequirementNext / 100).ToString();

        // Bonuses use the play time at this moment. At level start minutes is 0, which gives the
        // largest startup factor.
        timeBonus1 = calculateTimeBonus(cargoRequirement1, cargo1);
        timeBonus2 = calculateTimeBonus(cargoRequirement2, cargo2);
        timeBonus3 = calculateTimeBonus(cargoRequirement3, cargo3);
        timeBonusNext = calculateTimeBonus(cargoRequirementNext, cargoNext);

        QuestTimeBonusText1.text = getTimeBonusText((int)timeBonus1);
        QuestTimeBonusText2.text = getTimeBonusText((int)timeBonus2);
        QuestTimeBonusText3.text = getTimeBonusText((int)timeBonus3);
        QuestTimeBonusTextNext.text = getTimeBonusText((int)timeBonusNext);

        currentInteractiveEvent = getNewRandomInteractiveEvent();

        // Invoked by method name, so renaming managedUpdate stops this timer without a compile
        // error. It first runs after 1 s, then every second.
        InvokeRepeating("managedUpdate", 1.0f, 1.0f);

        // Also invoked by name; it runs every 0.1 s to keep the airship timing responsive.
        InvokeRepeating("regularUpdate", 0.1f, 0.1f);

        StartCoroutine(superLevelRoutine());
    }

    /// <summary>
    /// Drives the optional tutorial and grants the starting 300 Meteorites. It then waits until
    /// slot 1 is passed before giving the final tutorial message.
    /// </summary>
    IEnumerator superLevelRoutine() {
        yield return waitForSeconds_2;

        // The Yes delegate sets showTutorial, and the flag is read once, after the two-second wait
        // below.
        GameLoop.Instance.YesNoDialog.Show(Characters.Secretary, GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("SL_Tutorial_1"), GameLoop.Instance.ML.GetStringEx("SL_Tutorial_1_5"), true,
            delegate {
                showTutorial = true;
            }
        );

        yield return waitForSeconds_2;

        if (showTutorial) {
            GameLoop.Instance.InfoDialog.Show(
                GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                GameLoop.Instance.ML.GetStringEx("SL_Tutorial_2"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
            );

            yield return waitForSeconds_05;

            // Each hint points the flipped arrow at a header or quest widget for two seconds. The
            // last arrow stays on slot 1 until that quest is passed.
            ShowArrowUpsideDownAt(GameLoop.Instance.HeaderControllerEx.TimeLeftText.gameObject.transform.position);

            yield return waitForSeconds_2;

            HideArrow();

            GameLoop.Instance.InfoDialog.Show(
                GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                GameLoop.Instance.ML.GetStringEx("SL_Tutorial_3"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
            );

            yield return waitForSeconds_05;

            ShowArrowUpsideDownAt(QuestBadgeNext.gameObject.transform.position);

            yield return waitForSeconds_2;

            HideArrow();

            GameLoop.Instance.InfoDialog.Show(
                GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                GameLoop.Instance.ML.GetStringEx("SL_Tutorial_4"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
            );

            yield return waitForSeconds_05;

            ShowArrowUpsideDownAt(QuestBadge1.gameObject.transform.position);
        }

        // Supplies exactly the 300 Meteorites the fixed first quest needs, whether or not the
        // tutorial runs.
        GameLoop.Instance.Storage.Meteorites += 300;

        // Polled every half second; only PassQuest(1) sets the flag.
        while (!firstQuestPassed) {
            //
            // wait for user input ...
            //
            yield return waitForSeconds_05;
        }

        if (showTutorial) {
            HideArrow();

            yield return waitForSeconds_2;

            GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                GameLoop.Instance.ML.GetStringEx("SL_Tutorial_5"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null);

            showTutorial = false;
        }

        yield return null;
    }

    /// <summary>
    /// Leaves the scale unchanged, so after ShowArrowUpsideDownAt the arrow stays flipped.
    /// </summary>
    public void ShowArrowAt(Vector3 targetPos) {
        Arrow.SetActive(true);

        Arrow.transform.position = targetPos;
    }

    public void ShowArrowUpsideDownAt(Vector3 targetPos) {
        Arrow.SetActive(true);

        Arrow.transform.position = targetPos;

        // A negative y scale mirrors the arrow vertically.
        Arrow.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
    }

    public void HideArrow() {
        Arrow.SetActive(false);
    }

    /// <summary>
    /// Hides the airship 6 s after it was shown. If a rerun was queued, it shows the airship again
    /// at once and restarts the timer, so hiding and reshowing can happen in the same call.
    /// </summary>
    void regularUpdate() {
        if (AirShip.activeSelf) {
            if (Time.timeSinceLevelLoad - lastAirTime >= 6.0f) {
                AirShip.SetActive(false);
            }
        }

        if (!AirShip.activeSelf && oneMoreRun) {
            oneMoreRun = false;
            AirShip.SetActive(true);

            lastAirTime = Time.timeSinceLevelLoad;
        }
    }

    /// <summary>
    /// Each second, every slot's bonus drains by 0.5, so a 45-second bonus falls below 1 after
    /// about 89 ticks. Collected amounts can change without any quest being passed, so all four are
    /// reread on every tick before the texts and badges are refreshed.
    /// </summary>
    void managedUpdate() {
        //
        // update the timebonus
        //
        timeBonus1 -= 0.5f;
        timeBonus2 -= 0.5f;
        timeBonus3 -= 0.5f;

        QuestTimeBonusText1.text = getTimeBonusText((int)timeBonus1);
        QuestTimeBonusText2.text = getTimeBonusText((int)timeBonus2);
        QuestTimeBonusText3.text = getTimeBonusText((int)timeBonus3);

        //
        // Get the new storage stats
        //
        Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo1);
        cargoCollected1 = targetedCargoAmmountEx[0];
        Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo2);
        cargoCollected2 = targetedCargoAmmountEx[0];
        Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo3);
        cargoCollected3 = targetedCargoAmmountEx[0];
        Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargoNext);
        cargoCollectedNext = targetedCargoAmmountEx[0];

        //
        // update the QuestText
        //
        QuestText1.text = (cargoCollected1 / 100).ToString() + "/" + (cargoRequirement1 / 100).ToString();
        QuestText2.text = (cargoCollected2 / 100).ToString() + "/" + (cargoRequirement2 / 100).ToString();
        QuestText3.text = (cargoCollected3 / 100).ToString() + "/" + (cargoRequirement3 / 100).ToString();
        QuestTextNext.text = (cargoCollectedNext / 100).ToString() + "/" + (cargoRequirementNext / 100).ToString();

        //
        // Check whether the badges change colors ...
        //
        if (timeBonus1 >= 1.0f) {
            if (cargoCollected1 >= cargoRequirement1) {
                QuestBadge1.color = Color.green;

                AcceptBtn1.enabled = true;

                // Even and odd GameCycles switch the ready quest between its half-transparent and
                // full colors.
                if (GameLoop.Instance.GameCycles % 2 == 0) {
                    QuestImage1.color = halfBaked;
                    QuestText1.color = halfBakedGreen;
                }
                else {
                    QuestImage1.color = Color.white;
                    QuestText1.color = Color.green;
                }
            }
            else {
                QuestBadge1.color = Color.white;

                QuestImage1.color = Color.white;
                QuestText1.color = Color.white;
                AcceptBtn1.enabled = false;
            }
        }
        else {
            // assignNewQuest runs a nested managedUpdate, which checks all three slots and lowers
            // each bonus by another 0.5 before this call returns. The checks below then run again
            // on the updated state.
            assignNewQuest(1);
        }

        if (timeBonus2 >= 1.0f) {
            if (cargoCollected2 >= cargoRequirement2) {
                QuestBadge2.color = Color.green;

                AcceptBtn2.enabled = true;

                if (GameLoop.Instance.GameCycles % 2 == 0) {
                    QuestImage2.color = halfBaked;
                    QuestText2.color = halfBakedGreen;
                }
                else {
                    QuestImage2.color = Color.white;
                    QuestText2.color = Color.green;
                }
            }
            else {
                QuestBadge2.color = Color.white;

                QuestImage2.color = Color.white;
                QuestText2.color = Color.white;
                AcceptBtn2.enabled = false;
            }
        }
        else {
            assignNewQuest(2);
        }

        if (timeBonus3 >= 1.0f) {
            if (cargoCollected3 >= cargoRequirement3) {
                QuestBadge3.color = Color.green;

                AcceptBtn3.enabled = true;

                if (GameLoop.Instance.GameCycles % 2 == 0) {
                    QuestImage3.color = halfBaked;
                    QuestText3.color = halfBakedGreen;
                }
                else {
                    QuestImage3.color = Color.white;
                    QuestText3.color = Color.green;
                }
            }
            else {
                QuestBadge3.color = Color.white;

                QuestImage3.color = Color.white;
                QuestText3.color = Color.white;
                AcceptBtn3.enabled = false;
            }
        }
        else {
            assignNewQuest(3);
        }
    }

    /// <summary>
    /// Minutes are whole minutes since level load. Example with 5 units (workForceFactor 5), Profit
    /// 1 and default balance: 300 Meteorites at minute 0 gives 3 * 1 * 5 * 1 / 1 * (1 + 2 / 1) =
    /// 45. At minute 2 it gives 15 / 1.5 * (1 + 2 / 3) ≈ 16.7, which truncates to 16.
    /// </summary>
    private int calculateTimeBonus(int resourceRequirement, CargoTypes cargoType) {
        int minutes = (int)Time.timeSinceLevelLoad / 60;

        int bonusFactor;
        // Fish, Ice and Meteorites count once; every other cargo type doubles the bonus.
        if (cargoType == CargoTypes.Fish || cargoType == CargoTypes.Ice || cargoType == CargoTypes.Meteorites) {
            bonusFactor = 1;
        }
        else {
            bonusFactor = 2;
        }

        // resourceRequirement / 100 is integer division, exact for the multiples of 100 used here.
        // StartupBonusFactor is a float, so the startup term divides in floating point.
        float bonus = resourceRequirement / 100 * bonusFactor * workForceFactor * Profit / (1.0f + DifficultyPerTime * minutes)
            * (1.0f + StartupBonusFactor / (1 + minutes));

        return (int)bonus;
    }

    /// <summary>
    /// Formats seconds as +m:ss; for example, 125 gives +2:05.
    /// </summary>
    private string getTimeBonusText(int seconds) {
        int minutes = seconds / 60;
        seconds -= minutes * 60;

        return "+" + minutes + ":" + seconds.ToString("D2");
    }

    /// <summary>
    /// Every case except None shows a secretary message after starting its effect.
    /// </summary>
    public void InitiateInteractiveEvent(InteractiveEvents eventType) {
        //
        // decide what to do ...
        //
        switch (eventType) {
            case InteractiveEvents.None: {
                //
                // do nothing ...
                //
                break;
            }
            case InteractiveEvents.Madam: {
                // The madam, like the king below, is added only when totalOthers is 0, but the
                // message shows either way.
                if (GameLoop.Instance.totalOthers == 0) {
                    //
                    // add a madam ...
                    //
                    DistractingFemale madam = (DistractingFemale)GameLoop.Instance.UpgradeSystem.AddUnit(typeof(DistractingFemale),
                        Destinations.Entrance.position);

                    madam.WillPower = 30;
                    madam.Iterations = 2;
                }

                GameLoop.Instance.InfoDialog.Show(
                    GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                    GameLoop.Instance.ML.GetStringEx("SL_Female_1"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
                );
                break;
            }
            case InteractiveEvents.Walrus: {
                // The int Random.Range excludes its upper bound, so the index is 0 to 4. The
                // walrus is parented to that point and given the same index.
                int pointIndex = Random.Range(0, 5);

                walrus = Instantiate(Walrus, WalrusPoint[pointIndex]);
                var controller = walrus.GetComponent<SuperWalrusController>();
                controller.DetermineHarassmentTargetByIndex(pointIndex);

                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                   GameLoop.Instance.ML.GetStringEx("SL_Walrus_1"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
                );

                break;
            }
            case InteractiveEvents.King: {
                if (GameLoop.Instance.totalOthers == 0) {
                    //
                    // add a king ...
                    //
                    NervousKing king = (NervousKing)GameLoop.Instance.UpgradeSystem.AddUnit(typeof(NervousKing),
                        Destinations.Entrance.position);

                    king.WillPower = 30;
                    king.Iterations = 1;
                    // The particles are parented to the king's sprite object, so they move with
                    // it.
                    Instantiate(RoyalParticles, king.SpriteHandler.UnitObj.transform);
                }

                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                 GameLoop.Instance.ML.GetStringEx("SL_King_1"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
                );

                break;
            }
            case InteractiveEvents.UFO: {
                Instantiate(UFOPrefab);

                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                 GameLoop.Instance.ML.GetStringEx("SL_UFO_1"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
                );

                break;
            }
            case InteractiveEvents.Snow: {
                // The coroutine runs on its own, so the message shows at once while the storm
                // plays out over about 40 s.
                StartCoroutine(letItSnow());

                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                 GameLoop.Instance.ML.GetStringEx("SL_Storm_1"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
                );

                break;
            }
            case InteractiveEvents.Boxes: {
                Instantiate(BoxPrefab);
                Instantiate(BoxPrefab);

                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                 GameLoop.Instance.ML.GetStringEx("SL_Boxes_1"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
                );

                break;
            }
            case InteractiveEvents.Cook: {
                // Activation must come first, because FindGameObjectWithTag finds only active
                // objects.
                ChiefGameObject.SetActive(true);

                chiefController = GameObject.FindGameObjectWithTag("Chief").GetComponent<SLChiefController>();

                chiefController.Message = GameLoop.Instance.ML.GetStringEx("EducationalLevel3_CookChief");
                chiefController.Interactable = true;

                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
                 GameLoop.Instance.ML.GetStringEx("SL_Cook_1"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null
                );

                break;
            }
        }
    }

    /// <summary>
    /// Timeline: 10 s of snow while the sprite steps from Storage1 to Storage3. The storage is then
    /// closed, with the cleaning controller and collider enabled for 29 s. Finally 1 s of thaw
    /// returns the sprite to Storage0 before access and the player's cleaning return.
    /// </summary>
    private IEnumerator letItSnow() {
        //
        // show particle system
        //
        SnowParticleSystem.gameObject.SetActive(true);

        //
        // wait until it is iced up ...
        //
        yield return new WaitForSeconds(3.0f);

        //
        // storage is starting to freeze ...
        //
        StorageBuilding.sprite = Storage1;

        yield return new WaitForSeconds(4.0f);

        StorageBuilding.sprite = Storage2;

        yield return new WaitForSeconds(3.0f);

        StorageBuilding.sprite = Storage3;

        //
        // stop particle effect
        //
        SnowParticleSystem.gameObject.SetActive(false);

        //
        // prohibit the access of the player
        //
        GameLoop.Instance.Storage.CanBeAccessed = false;

        //
        // Let the cleaner do the cleaning
        //
        this.StorageCleaningController.enabled = true;
        StorageSphereCollider.enabled = true;

        //
        // Now wait until the storage is ice free again :(
        //
        yield return new WaitForSeconds(29.0f);

        StorageBuilding.sprite = Storage2;

        yield return new WaitForSeconds(0.5f);

        StorageBuilding.sprite = Storage1;

        yield return new WaitForSeconds(0.5f);

        StorageBuilding.sprite = Storage0;

        //
        // semi-normal access of the player
        //
        GameLoop.Instance.Storage.CanBeAccessed = true;

        //
        // Let the player do the cleaning
        //
        this.StorageCleaningController.enabled = false;
        StorageSphereCollider.enabled = false;

        yield return null;
    }

    /// <summary>
    /// Slot indexes are 1 to 3, and other values do nothing. The airship starts, or a rerun is
    /// queued, before the cargo check, so it runs even when the quest cannot be passed yet.
    /// </summary>
    public void PassQuest(int index) {
        //
        // Check if passing of the quest is possible
        // If not, dismiss
        //
        if (index > 0 && index < 4) {
            // Starts the airship if it is hidden, or queues a rerun if it has been up for at least
            // 4 s. Between 0 and 4 s nothing more happens.
            if (!AirShip.activeSelf) {
                AirShip.SetActive(true);
                lastAirTime = Time.timeSinceLevelLoad;
            }
            else if (Time.timeSinceLevelLoad - lastAirTime >= 4.0f) {
                oneMoreRun = true;
            }
        }

        switch (index) {
            case 1: {
                // The amount is reread here rather than taken from cargoCollected1, which can be
                // up to a second old.
                Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo1);

                if (targetedCargoAmmountEx[0] >= cargoRequirement1) {
                    // Only slot 1 releases the tutorial wait in superLevelRoutine.
                    firstQuestPassed = true;

                    AcceptBtn1.enabled = false;

                    // The slot's remaining bonus, truncated, becomes extra game cycles, so passing
                    // sooner grants more; 44.5 left gives 44.
                    GameLoop.Instance.Balance.MaxGameCycles += (int)timeBonus1;

                    // The cargo is removed before assignNewQuest, so its refresh reads the reduced
                    // storage.
                    removeResource(cargo1, cargoRequirement1);

                    BonusPoints += cargoRequirement1 / 100;
                    PointsText.text = BonusPoints.ToString();

                    assignNewQuest(1);
                }

                break;
            }
            case 2: {
                Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo2);

                if (targetedCargoAmmountEx[0] >= cargoRequirement2) {
                    AcceptBtn2.enabled = false;

                    GameLoop.Instance.Balance.MaxGameCycles += (int)timeBonus2;

                    removeResource(cargo2, cargoRequirement2);

                    BonusPoints += cargoRequirement2 / 100;
                    PointsText.text = BonusPoints.ToString();

                    assignNewQuest(2);
                }

                break;
            }
            case 3: {
                Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo3);

                if (targetedCargoAmmountEx[0] >= cargoRequirement3) {
                    AcceptBtn3.enabled = false;

                    GameLoop.Instance.Balance.MaxGameCycles += (int)timeBonus3;

                    removeResource(cargo3, cargoRequirement3);

                    BonusPoints += cargoRequirement3 / 100;
                    PointsText.text = BonusPoints.ToString();

                    assignNewQuest(3);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Cargo types without a case here leave storage unchanged.
    /// </summary>
    private void removeResource(CargoTypes cargoType, int amount) {
        switch (cargoType) {
            case CargoTypes.Cash: {
                GameLoop.Instance.Storage.Cash -= amount;
                break;
            }
            case CargoTypes.Fish: {
                GameLoop.Instance.Storage.Fish -= amount;
                break;
            }
            case CargoTypes.Food: {
                GameLoop.Instance.Storage.Food -= amount;
                break;
            }
            case CargoTypes.Ice: {
                GameLoop.Instance.Storage.Ice -= amount;
                break;
            }
            case CargoTypes.IceCubes: {
                GameLoop.Instance.Storage.IceCubes -= amount;
                break;
            }
            case CargoTypes.Meteorites: {
                GameLoop.Instance.Storage.Meteorites -= amount;
                break;
            }
        }
    }

    /// <summary>
    /// Moves the preview quest into the given slot, taking its cargo, requirement and the bonus
    /// computed when the preview was rolled. It then rolls a new preview with a bonus for the
    /// current minute. Indexes outside 1 to 3 do nothing.
    /// </summary>
    private void assignNewQuest(int questIndex) {
        switch (questIndex) {
            case 1: {
                QuestBadge1.color = Color.white;

                // cargoNext was drawn to differ from all three slots at the time, and slots change
                // only by taking it, so no two slots share a cargo.
                cargo1 = cargoNext;
                cargoRequirement1 = cargoRequirementNext;

                QuestImage1.sprite = CargoSprites[(int)cargo1];

                Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo1);
                cargoCollected1 = targetedCargoAmmountEx[0];

                QuestText1.text = (cargoCollected1 / 100).ToString() + "/" + (cargoRequirement1 / 100).ToString();

                timeBonus1 = timeBonusNext;
                QuestTimeBonusText1.text = getTimeBonusText((int)timeBonus1);

                break;
            }
            case 2: {
                QuestBadge2.color = Color.white;

                cargo2 = cargoNext;
                cargoRequirement2 = cargoRequirementNext;

                QuestImage2.sprite = CargoSprites[(int)cargo2];

                Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo2);
                cargoCollected2 = targetedCargoAmmountEx[0];

                QuestText2.text = (cargoCollected2 / 100).ToString() + "/" + (cargoRequirement2 / 100).ToString();

                timeBonus2 = timeBonusNext;
                QuestTimeBonusText2.text = getTimeBonusText((int)timeBonus2);

                break;
            }
            case 3: {
                QuestBadge3.color = Color.white;

                cargo3 = cargoNext;
                cargoRequirement3 = cargoRequirementNext;

                QuestImage3.sprite = CargoSprites[(int)cargo3];

                Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargo3);
                cargoCollected3 = targetedCargoAmmountEx[0];

                QuestText3.text = (cargoCollected3 / 100).ToString() + "/" + (cargoRequirement3 / 100).ToString();

                timeBonus3 = timeBonusNext;
                QuestTimeBonusText3.text = getTimeBonusText((int)timeBonus3);

                break;
            }
        }

        if (questIndex > 0 && questIndex < 4) {
            // The new preview is drawn after the slot took the old one, so it differs from all
            // three current slots but may repeat the cargo just removed.
            cargoNext = getNewRandomCargoType();
            cargoRequirementNext = UnityEngine.Random.Range(3, 6) * 100;

            QuestImageNext.sprite = CargoSprites[(int)cargoNext];

            Employee.GetTargetedCargoAmmountEx(targetedCargoAmmountEx, cargoNext);
            cargoCollectedNext = targetedCargoAmmountEx[0];

            QuestTextNext.text = (cargoCollectedNext / 100).ToString() + "/" + (cargoRequirementNext / 100).ToString();

            // Later previews get smaller bonuses as minutes grow, since the difficulty term rises
            // and the startup term falls.
            timeBonusNext = calculateTimeBonus(cargoRequirementNext, cargoNext);
            QuestTimeBonusTextNext.text = getTimeBonusText((int)timeBonusNext);

            GameLoop.Instance.HeaderControllerEx.UpdateStats();

            // Refreshes badges and buttons right away. If the inherited bonus is already below 1
            // s, this replaces the slot again, but that replacement refreshes no further, so bonuses
            // too small to last do not replace slots without end.
            if (!refreshingQuests) {
                refreshingQuests = true;
                managedUpdate();
                refreshingQuests = false;
            }
        }
    }

    private CargoTypes getNewRandomCargoType() {
        // The int Range(1, 7) yields 1 to 6, and at most three values are excluded, so the loop
        // ends. In Start, unset slots hold the enum default 0, which is never drawn.
        CargoTypes cargo = (CargoTypes)UnityEngine.Random.Range(1, 7);

        while (cargo1 == cargo || cargo2 == cargo || cargo3 == cargo) {
            cargo = (CargoTypes)UnityEngine.Random.Range(1, 7);
        }

        return cargo;
    }

    private InteractiveEvents getNewRandomInteractiveEvent() {
        // Yields 1 to 7 and redraws until the value differs from currentInteractiveEvent.
        InteractiveEvents interactiveEvent = (InteractiveEvents)UnityEngine.Random.Range(1, 8);

        while (currentInteractiveEvent == interactiveEvent) {
            interactiveEvent = (InteractiveEvents)UnityEngine.Random.Range(1, 8);
        }

        return interactiveEvent;
    }

    public void GameOver() {
        GameOverMenu.SetActive(true);
    }
}
