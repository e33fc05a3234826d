/*
 * Drops a tappable reward box onto a random free spot of the map and, once it is tapped, applies
 * one random effect to storage or units and reports it. OnEnable records where the other boxes
 * tagged RandomBox stand and picks a navmesh-sampled landing point away from units and those
 * boxes, destroying itself if no point is found within the attempt cap. Update slides the box
 * toward that point, switches to the standing sprite on arrival, removes it once its lifespan runs
 * out unless it was opened, and on a tap opens it and starts destroyWithDelay. That coroutine
 * rolls the effect, waits, shows the message in the info dialog and destroys the box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class SuperBoxController : MonoBehaviour
{
    /// <summary>
    /// The current sprite doubles as state: once it is BoxOpened, Update stops both the lifespan
    /// destroy and the swap to BoxStanding.
    /// </summary>
    public Sprite BoxFalling;
    public Sprite BoxStanding;
    public Sprite BoxOpened;

    public GameObject Particles;
    /// <summary>
    /// Cap on sampling rounds in GetRandomSampledPointInSquareXZ; reaching it returns Vector3.zero,
    /// which OnEnable treats as failure and destroys the box.
    /// </summary>
    public int MaxPosCalcAttempts = 100;
    /// <summary>
    /// Minimum distance kept from each unit's sprite and from each other box; both checks in the
    /// sampling loop use it.
    /// </summary>
    public float MinDistFromUnits = 4f;

    /// <summary>
    /// Positions of the other RandomBox-tagged objects as they stood when this box was enabled;
    /// stays null when no other box exists, which the sampling loop checks before use.
    /// </summary>
    private List<Vector3> otherBoxesPositions;
    /// <summary>
    /// Landing point chosen in OnEnable; Update keeps moving toward it until the position equals it
    /// exactly, which MoveTowards reaches once the remaining distance fits in one step.
    /// </summary>
    private Vector3 destination;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Seconds left before an unopened box removes itself; counted down in Update.
    /// </summary>
    private float lifeSpan = 30f;

    /// <summary>
    /// Simple square sampling method
    /// Used to get random destination for super box on the map
    /// </summary>
    /// <param name="center"></param>
    /// <param name="sizeX"></param>
    /// <param name="sizeZ"></param>
    /// <returns></returns>
    Vector3 GetRandomSampledPointInSquareXZ(Vector3 center, float sizeX, float sizeZ)
    {
        // Vector3.zero is the failure value, so the loop also goes on if a sample lands exactly on
        // the origin.
        Vector3 position = Vector3.zero;
        bool positionCalcSuccessfull = false;
        bool isFarFromOthers = false;
        int countAttempts = 0;
        float dist;

        while (position == Vector3.zero || (!positionCalcSuccessfull || !isFarFromOthers))
        {
            // The offset spans plus or minus (size - 4) / 2, leaving a 2-unit margin on each side;
            // with sizeX 40 the x offset falls between -18 and 18. The height is fixed at 0.09
            // before the navmesh snap.
            position = center + new Vector3((UnityEngine.Random.value - 0.5f) * (sizeX - 4f), 0.09f, (UnityEngine.Random.value - 0.5f) * (sizeZ - 4f));
            NavMeshHit hit;
            // Snaps to the nearest navmesh point within 3 units whose area is in mask 16, a
            // bitmask holding only area index 4; on a miss this round fails and the raw point is
            // replaced next round.
            positionCalcSuccessfull = NavMesh.SamplePosition(position, out hit, 3.0f, 16);
            isFarFromOthers = false;

            if (positionCalcSuccessfull)
            {
                dist = MinDistFromUnits + 1f;
                position = hit.position;
                position.z += 2f; // Account for 6.3 height
                // Assume the point is clear until a unit or a box turns out to be closer than
                // MinDistFromUnits.
                isFarFromOthers = true;

                for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
                {
                    // Distance is measured to each unit's sprite object, not to its root object.
                    dist = Vector3.Distance(GameLoop.Instance.Units[i].SpriteHandler.SpriteObj.transform.position, position);

                    // Does not meets minimum range - fail this calculation!
                    if (dist < MinDistFromUnits)
                    {
                        isFarFromOthers = false;
                        break;
                    }
                }
            }

            // Runs even after a failed sample, but cannot change the result then because
            // isFarFromOthers is already false.
            if (otherBoxesPositions != null && otherBoxesPositions.Count > 0)
            {
                for (int i = otherBoxesPositions.Count - 1; i >= 0; i--)
                {
                    dist = Vector3.Distance(otherBoxesPositions[i], position);

                    // Does not meets minimum range - fail this calculation!
                    if (dist < MinDistFromUnits)
                    {
                        isFarFromOthers = false;
                        break;
                    }
                }
            }
            // If have reached MaxPosCalcAttempts, simply leave a function with a blank value
            // This way, logic will fallback to self destroying object if it can not calculate a position
            countAttempts++;
            // Counted after every round whatever its outcome; reaching the cap returns
            // Vector3.zero instead of a point.
            if (countAttempts == MaxPosCalcAttempts)
            {
                position = Vector3.zero;
                break;
            }
        }

        return position;
    }

    void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Finds every RandomBox-tagged object, this box included if it carries the tag, so more
        // than one result is needed before another box exists.
        GameObject[] boxes = GameObject.FindGameObjectsWithTag("RandomBox");

        if (boxes != null && boxes.Length > 1)
        {
            otherBoxesPositions = new List<Vector3>();
            for (int i = boxes.Length - 1; i >= 0; i--)
            {
                // Skips this box so it does not count itself as a neighbour to avoid.
                if(!boxes[i].Equals(this.gameObject))
                {
                    otherBoxesPositions.Add(boxes[i].transform.position);
                }
            }
        }

        // Samples the whole map centred on the origin, using the camera pan limits as its width
        // and depth.
        destination = GetRandomSampledPointInSquareXZ(Vector3.zero, GameLoop.Instance.CameraPan.mapX, GameLoop.Instance.CameraPan.mapY);
        if (destination == Vector3.zero)
        {
            Destroy(this.gameObject);
            return;
        }
        // Only x jumps to the landing point; y and z keep their spawn values, so Update then
        // slides the box along those axes from where it appeared.
        transform.position = new Vector3(destination.x, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Pairs each unit with the distance from its root object to the box; the sleep and fury
    /// effects act on the first entries.
    /// </summary>
    List<DistancedEmployee> sortEmployeesByDistance()
    {
        List<DistancedEmployee> distanceList = new List<DistancedEmployee>();

        for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
        {
            distanceList.Add(new DistancedEmployee(GameLoop.Instance.Units[i], Vector3.Distance(GameLoop.Instance.Units[i].SpriteHandler.UnitObj.transform.position, transform.position)));
        }

        // CompareTo sorts farthest first, and Reverse turns this into nearest first; the sleep
        // and fury effects use the first three of this list.
        distanceList.Sort();
        distanceList.Reverse();

        return distanceList;
    }

    /// <summary>
    /// Adds straight to the global storage; the Max fields are not consulted here, and cargo types
    /// other than the six listed change nothing.
    /// </summary>
    void addResource(CargoTypes cargoType, int amount)
    {
        switch (cargoType)
        {
            case CargoTypes.Cash:
                GameLoop.Instance.Storage.Cash += amount;
                break;
            case CargoTypes.Fish:
                GameLoop.Instance.Storage.Fish += amount;
                break;
            case CargoTypes.Food:
                GameLoop.Instance.Storage.Food += amount;
                break;
            case CargoTypes.Ice:
                GameLoop.Instance.Storage.Ice += amount;
                break;
            case CargoTypes.IceCubes:
                GameLoop.Instance.Storage.IceCubes += amount;
                break;
            case CargoTypes.Meteorites:
                GameLoop.Instance.Storage.Meteorites += amount;
                break;
        }
    }

    /// <summary>
    /// Destroys a gameobject with a minor delay to simulate a better user experience
    /// </summary>
    /// <returns></returns>
    IEnumerator destroyWithDelay()
    {
        // Chances calculation - givning a 0-100 range to a random number
        int chance = UnityEngine.Random.Range(0, 100);
        string message = string.Empty;

        // Random.Range with ints excludes the upper bound, so chance is 0 to 99: this branch takes
        // 36 of the 100 values, the next four take 15 each and the last one only 96 to 99, four
        // values.
        if (chance <= 35) //0-35% chance
        {
            // Give some resource, but make it inconsistent
            int amountInHundreds = UnityEngine.Random.Range(2, 4);
            // Range(2, 4) yields 2 or 3, so 200 or 300 are added; Range(1, 7) yields enum values 1
            // through 6.
            CargoTypes type = (CargoTypes)UnityEngine.Random.Range(1, 7);
            addResource(type, amountInHundreds * 100);
            // Picks which sprite the message's sprite tag shows for the granted cargo type.
            int index = 0;

            switch (type)
            {
                case CargoTypes.Ice:
                    index = 5;
                    break;
                case CargoTypes.IceCubes:
                    index = 2;
                    break;
                case CargoTypes.Fish:
                    index = 3;
                    break;
                case CargoTypes.Meteorites:
                    index = 4;
                    break;
                case CargoTypes.Cash:
                    index = 1;
                    break;
                case CargoTypes.Food:
                    index = 0;
                    break;
                default:
                    index = 0;
                    break;
            }

            // The message shows the amount in hundreds, so a grant of 300 reads as +3.
            message = "+" + amountInHundreds + "    <sprite index=" + index + ">";
        }
        else if (chance > 35 && chance <= 50) // 36-50% chance
        {
            // Bring in all of the units to free will(max)
            for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
            {
                // Applied to every unit in the global list, not only the nearest.
                GameLoop.Instance.Units[i].RaiseWillPower(true, 5);
            }

            message = GameLoop.Instance.ML.GetStringEx("Level8_BoxMaxWillPower");
        }
        else if (chance > 50 && chance <= 65) // 51-65% chance
        {
            // Make 3(or less) units sleep instantly
            List<DistancedEmployee> sortedEmployees = sortEmployeesByDistance();
            // Clamped to the unit count so that with fewer than three units the loop stays inside
            // the list.
            int maxUnits = 3;

            if(sortedEmployees.Count < maxUnits)
            {
                maxUnits = sortedEmployees.Count;
            }

            for (int i = 0; i < maxUnits; i++)
            {
                // Each of the nearest units gets will power and stars set to 0, then
                // SetStarsAndFury redraws its HUD and refreshes the selection header.
                sortedEmployees[i].Employee.WillPower = 0;
                sortedEmployees[i].Employee.Stars = 0;
                sortedEmployees[i].Employee.SpriteHandler.SetStarsAndFury(sortedEmployees[i].Employee.Stars, sortedEmployees[i].Employee.Fury);
            }

            message = GameLoop.Instance.ML.GetStringEx("Level8_BoxSleep");
        }
        else if (chance > 65 && chance <= 80) // 66-80% chance
        {
            // Make all 3(or less) units locate to furural raging instantly
            List<DistancedEmployee> sortedEmployees = sortEmployeesByDistance();
            int maxUnits = 3;

            if (sortedEmployees.Count < maxUnits)
            {
                maxUnits = sortedEmployees.Count;
            }

            for (int i = 0; i < maxUnits; i++)
            {
                // 5 is the highest fury SetStarsAndFury shows, since it clamps to 0 to 5.
                sortedEmployees[i].Employee.Fury = 5;
                sortedEmployees[i].Employee.SpriteHandler.SetStarsAndFury(sortedEmployees[i].Employee.Stars, sortedEmployees[i].Employee.Fury);
            }

            message = GameLoop.Instance.ML.GetStringEx("Level8_BoxMaxFury");
        }
        else if (chance > 80 && chance <= 95) // 81-95% chance
        {
            // Make all of the units reset their FURY instantly.

            for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
            {
                // Every unit has its fury cleared and its HUD redrawn.
                GameLoop.Instance.Units[i].Fury = 0;
                GameLoop.Instance.Units[i].SpriteHandler.SetStarsAndFury(GameLoop.Instance.Units[i].Stars, GameLoop.Instance.Units[i].Fury);
            }

            message = GameLoop.Instance.ML.GetStringEx("SL_Boxes_2_Chill");
        }
        else if (chance > 95 && chance <= 100) // 96-100% chance
        {
            // Try to unlock employee type that have not yet been gathered
            // Will not work if no unlocked vacant positions are available and will revert to sliding puzzle scoring system
            if(GameLoop.Instance.UpgradeSystem.IsUnitTypeNotMaxedOut(typeof(Cook)))
            {
                // Types are tried in a fixed order and only the first one not maxed out is used; a
                // unit is added at that site's first free position, and if the site has none,
                // nothing is added and later types are not tried. The message is set either way.
                for (int i = 0; i < GameLoop.Instance.CookShop.Positions.Length; i++)
                {
                    if(!GameLoop.Instance.CookShop.Positions[i].Occupied)
                    {
                        GameLoop.Instance.UpgradeSystem.AddUnit(typeof(Cook), GameLoop.Instance.CookShop.Positions[i].ToVector3());
                        break;
                    }
                }
            }
            else if(GameLoop.Instance.UpgradeSystem.IsUnitTypeNotMaxedOut(typeof(Fisher)))
            {
                for (int i = 0; i < GameLoop.Instance.FishersCabin.Positions.Length; i++)
                {
                    if (!GameLoop.Instance.FishersCabin.Positions[i].Occupied)
                    {
                        GameLoop.Instance.UpgradeSystem.AddUnit(typeof(Fisher), GameLoop.Instance.FishersCabin.Positions[i].ToVector3());
                        break;
                    }
                }
            }
            else if (GameLoop.Instance.UpgradeSystem.IsUnitTypeNotMaxedOut(typeof(IceDealer)))
            {
                for (int i = 0; i < GameLoop.Instance.IceDealersCabin.Positions.Length; i++)
                {
                    if (!GameLoop.Instance.IceDealersCabin.Positions[i].Occupied)
                    {
                        GameLoop.Instance.UpgradeSystem.AddUnit(typeof(IceDealer), GameLoop.Instance.IceDealersCabin.Positions[i].ToVector3());
                        break;
                    }
                }
            }
            else if (GameLoop.Instance.UpgradeSystem.IsUnitTypeNotMaxedOut(typeof(IceHandler)))
            {
                for (int i = 0; i < GameLoop.Instance.IceWorshop.Positions.Length; i++)
                {
                    if (!GameLoop.Instance.IceWorshop.Positions[i].Occupied)
                    {
                        GameLoop.Instance.UpgradeSystem.AddUnit(typeof(IceHandler), GameLoop.Instance.IceWorshop.Positions[i].ToVector3());
                        break;
                    }
                }
            }
            else if (GameLoop.Instance.UpgradeSystem.IsUnitTypeNotMaxedOut(typeof(MeteoriteCatcher)))
            {
                for (int i = 0; i < GameLoop.Instance.MeteoriteCatchersCabin.Positions.Length; i++)
                {
                    if (!GameLoop.Instance.MeteoriteCatchersCabin.Positions[i].Occupied)
                    {
                        GameLoop.Instance.UpgradeSystem.AddUnit(typeof(MeteoriteCatcher), GameLoop.Instance.MeteoriteCatchersCabin.Positions[i].ToVector3());
                        break;
                    }
                }
            }
            else if (GameLoop.Instance.UpgradeSystem.IsUnitTypeNotMaxedOut(typeof(Vendor)))
            {
                for (int i = 0; i < GameLoop.Instance.VendorsCabin.Positions.Length; i++)
                {
                    if (!GameLoop.Instance.VendorsCabin.Positions[i].Occupied)
                    {
                        GameLoop.Instance.UpgradeSystem.AddUnit(typeof(Vendor), GameLoop.Instance.VendorsCabin.Positions[i].ToVector3());
                        break;
                    }
                }
            }

            message = GameLoop.Instance.ML.GetStringEx("SL_Boxes_3_AddUnit");
        }

        // Show a !new! message
        yield return new WaitForSeconds(1f);
        // Shown one second after opening, with an empty callback, so pressing OK triggers nothing
        // further here.
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), message, GameLoop.Instance.ML.GetStringEx("Common_OK"), false, delegate
        {
        });

        yield return new WaitForSeconds(2f);
        // The box goes two seconds after the dialog appears, three after it was opened.
        Destroy(this.gameObject);
        yield return null;
    }

    void Start()
    {

    }

    void Update()
    {
        // The 30 s lifespan ends only an unopened box; an opened box is destroyed by its coroutine
        // once the message is shown.
        lifeSpan -= Time.deltaTime;

        if (lifeSpan <= 0 && spriteRenderer.sprite != BoxOpened)
        {
            Destroy(this.gameObject);
        }

        if (this.transform.position != destination)
        {
            // Moves 10 units per second regardless of frame rate.
            this.transform.position = Vector3.MoveTowards(this.transform.position, destination, Time.deltaTime * 10f);
        }
        else
        {
            // Switches to the standing sprite once on arrival; an opened box keeps its opened
            // sprite.
            if (spriteRenderer.sprite != BoxOpened && spriteRenderer.sprite != BoxStanding)
            {
                spriteRenderer.sprite = BoxStanding;
            }
        }

        // Mouse or touch handling
        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary()))
        {
            // Taps on UI elements are ignored.
            if (!PlatformSpecific.IsPointerOverGameObjectEx())
            {
                // Check what object has been touched
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                // A hit only counts while Time.timeScale equals the balance game speed; removing
                // the SphereCollider after opening keeps later rays from hitting the box, so the
                // coroutine starts only once.
                if (Physics.Raycast(ray, out hit))
                {
                    // If we have touched a superbox and box has nto yet been opened
                    if (hit.transform.gameObject.Equals(this.gameObject) && Time.timeScale == GameLoop.Instance.Balance.GameSpeed)
                    {
                        //OpenBox
                        GameObject particles = Instantiate(Particles);
                        // The particles are placed at the box and removed after 2 seconds on their
                        // own, apart from the box.
                        particles.transform.position = this.transform.position;
                        Destroy(particles, 2f);

                        // The opened sprite stops the lifespan destroy and the standing swap in
                        // Update.
                        spriteRenderer.sprite = BoxOpened;

                        // Destry collider
                        Destroy(GetComponent<SphereCollider>());

                        // Start a logic coroutiona dn destroy box appropriatly
                        StartCoroutine(destroyWithDelay());
                    }
                }
            }
        }
    }
}
