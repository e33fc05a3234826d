/*
 * Holds employees of one type in place for a limited time, releasing them early if the player taps
 * it and pays 300 fish. The trigger callbacks mark matching employees CompletelyStuck and tag them
 * with WalrusPositionIndex in EventDataInt. Update counts lifetime and, on expiry or payment,
 * clears every unit carrying that tag, sets TimeIsUp or HasBeenFed and destroys the object.
 * DetermineHarassmentTargetByIndex sets both tag and target type; until it runs, Builder is the
 * target and the tag is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperWalrusController : MonoBehaviour
{
    public Text Timer;
    public float WalrusLifeSpan = 120f;
    public System.Type HarassmentTarget = typeof(Builder);
    public int WalrusPositionIndex;
    public bool HasBeenFed;
    public bool TimeIsUp;    

    private float walrusDeployementTime;
    /// <summary>
    /// Lifetime in scaled seconds, grown each Update; drives both the countdown text and expiry.
    /// </summary>
    private float walrusPresentForSeconds;
    #region Basic MonoBehaviour methods

    private void Start()
    {
        walrusDeployementTime = Time.timeSinceLevelLoad;
        InvokeRepeating("updateCountDown", 0.15f, 0.15f);
    }

    /// <summary>
    /// Shows WalrusLifeSpan minus the whole seconds elapsed, refreshed every 0.15 s, so with a
    /// lifespan of 30, 12.7 s shows 18.
    /// </summary>
    private void updateCountDown()
    {
        Timer.text = (WalrusLifeSpan - (int)(walrusPresentForSeconds)).ToString();
    }

    #endregion

    #region Utility Methods

    public void DetermineHarassmentTargetByIndex(int index)
    {
        WalrusPositionIndex = index;
        // Indices 0 to 5 pick a type; any other index still sets the tag but keeps the previous
        // target type.
        switch (index)
        {
            case 0:
                HarassmentTarget = typeof(IceDealer);
                break;
            case 1:
                HarassmentTarget = typeof(IceHandler);
                break;
            case 2:
                HarassmentTarget = typeof(Vendor);
                break;
            case 3:
                HarassmentTarget = typeof(MeteoriteCatcher);
                break;
            case 4:
                HarassmentTarget = typeof(Cook);
                break;
            case 5:
                HarassmentTarget = typeof(Fisher);
                break;
            default:
                break;
        }
    }

    #endregion

    /// <summary>
    /// Runs every physics step, so any matching employee inside the trigger gets stuck whatever its
    /// heading, including ones OnTriggerEnter passed over.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        Employee employee = GameLoop.Instance.GetEmployeeByName(other.gameObject.name);
        // Employees are found by the collider object's name, and only an exact type match counts,
        // so subclasses of the target type are ignored.
        if (employee != null && !employee.CompletelyStuck && employee.GetType() == HarassmentTarget)
        {
            employee.EventDataInt = WalrusPositionIndex;
            employee.CompletelyStuck = true;
            UnitStatusManager.SetAndShowStatusImage(employee, StatusImages.WTF);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Employee employee = GameLoop.Instance.GetEmployeeByName(other.gameObject.name);
        if (employee != null && employee.GetType() == HarassmentTarget)
        {
            Vector3 movementDirection = employee.SpriteHandler.SpriteBehaviour.GetMovementDirection();
            float distanceNow = Vector3.Distance(employee.SpriteHandler.UnitObj.transform.position, transform.position);
            // Tests a point a quarter of the movement direction ahead; at 4 units, walking
            // straight in with a unit direction, it is 3.75 away, so the employee counts as
            // heading in.
            float distanceTarget = Vector3.Distance(employee.SpriteHandler.UnitObj.transform.position + (movementDirection / 4f), transform.position);
            if (distanceTarget < distanceNow)
            {
                employee.EventDataInt = WalrusPositionIndex;
                employee.CompletelyStuck = true;

                if (employee.Fury != employee.MaxFury)
                {
                    UnitStatusManager.SetAndShowStatusImage(employee, StatusImages.WTF);
                }

                // Closer than 3 units, it is pushed back by twice its movement direction; the
                // destination is read before Warp and set again after it so the route stays the
                // same.
                if (distanceNow < 3f)
                {
                    Vector3 destination = employee.SpriteHandler.NavMeshAgent.destination;
                    employee.SpriteHandler.NavMeshAgent.Warp(employee.SpriteHandler.UnitObj.transform.position - (movementDirection * 2f));
                    employee.SpriteHandler.NavMeshAgent.SetDestination(destination);
                }
            }
        }
    }

    // проверка по таймеру, который стрелочка
    public void Update()
    {
        walrusPresentForSeconds = walrusPresentForSeconds + Time.deltaTime;

        // Expiry frees every unit tagged with this index, resets its tag to -1, refreshes its
        // status and then destroys the walrus.
        if (walrusPresentForSeconds >= WalrusLifeSpan)
        {
            int i = GameLoop.Instance.Units.Count;
            while (i-- > 0)
            {
                if (GameLoop.Instance.Units[i].EventDataInt == WalrusPositionIndex)
                {
                    GameLoop.Instance.Units[i].CompletelyStuck = false;
                    GameLoop.Instance.Units[i].EventDataInt = -1;
                    UnitStatusManager.DetermineSetAndShowStatusImage(GameLoop.Instance.Units[i]);
                }
            }
            TimeIsUp = true;
            Destroy(gameObject);
            return;
        }

        // Unlike the UFO, this needs no short press, and touches count while moving or stationary;
        // the raycast uses Camera.main.
        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary()))
        {
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;    
            
            if (Physics.Raycast(ray, out hit))
            {
                // Feeding needs normal game speed and at least 300 fish; it costs 300 and frees
                // the same units as expiry.
                if (hit.transform.gameObject.name == gameObject.name && Time.timeScale == GameLoop.Instance.Balance.GameSpeed && GameLoop.Instance.Storage.Fish >= 300)
                {
                    GameLoop.Instance.Storage.Fish -= 300;
                    int i = GameLoop.Instance.Units.Count;
                    while (i-- > 0)
                    {
                        if (GameLoop.Instance.Units[i].EventDataInt == WalrusPositionIndex)
                        {
                            GameLoop.Instance.Units[i].CompletelyStuck = false;
                            GameLoop.Instance.Units[i].EventDataInt = -1;
                            UnitStatusManager.DetermineSetAndShowStatusImage(GameLoop.Instance.Units[i]);
                        }
                    }
                    HasBeenFed = true;
                    Destroy(gameObject);
                    return;
                }
            }
        }
    }
}
