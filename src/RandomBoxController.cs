/*
 * A tappable surprise box that, when enabled, picks a free walkable spot on the map, slides there
 * and, on being tapped, plays particles, rolls a random reward or penalty, shows it in a dialog
 * and destroys itself. OnEnable collects the positions of other boxes tagged "RandomBox" so
 * GetRandomSampledPointInSquareXZ keeps its distance from them and from every unit. Update moves
 * the box toward that destination and handles the tap. destroyWithDelay applies the outcome, using
 * sortEmployeesByDistance when the effect targets the nearest units.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Контроллер бокса с сюрпризом
/// </summary>
public class RandomBoxController : MonoBehaviour
{
    /// <summary>
    /// Спрайты для бокса
    /// </summary>
    public Sprite BoxFalling, BoxStanding, BoxOpened;

    /// <summary>
    /// Набор декоративных элементов
    /// </summary>
    public GameObject Particles;

    /// <summary>
    /// Колличество попыток вычислить позицию юнита
    /// </summary>
    public int MaxPosCalcAttempts = 100;

    /// <summary>
    /// Мин расстояние от остальных юнитов
    /// </summary>
    public float MinDistFromUnits = 4f;

    /// <summary>
    /// Позиция второго из бонус ящиков для проверки точки появления в MaxPosCalcAttempts
    /// </summary>
    List<Vector3> otherBoxesPositions;   
    
    /// <summary>
    /// Назначение для первого бонус ящика
    /// </summary>
    Vector3 destination;

    /// <summary>
    /// Ссылка на спрайт
    /// </summary>
    SpriteRenderer spriteRenderer;

    /// <summary>
    /// Получение случайной позиции
    /// </summary>
    /// <param name="center">Основная позиция</param>
    /// <param name="sizeX">Размер игрового поля по X</param>
    /// <param name="sizeZ">Размер игрового поля по Z</param>
    /// <returns>Вектор постиции</returns>
    Vector3 GetRandomSampledPointInSquareXZ(Vector3 center, float sizeX, float sizeZ)
    {
        // Vector3.zero doubles as the "no point found" result, so the loop also retries while the
        // result is still zero.
        Vector3 result = Vector3.zero;
        bool canWalk = false;
        bool canSpawn = false;
        int timeOut = 0;

        while (result == Vector3.zero || (!canWalk || !canSpawn))
        {
            // Offsets are uniform within a square shrunk by 2 on each side; with sizeX 40 the x
            // offset falls in [-18, 18), and y is raised to 0.09.
            result = center
                + new Vector3((UnityEngine.Random.value - 0.5f) * (sizeX - 4.0f), 0.09f, (UnityEngine.Random.value - 0.5f) * (sizeZ - 4.0f));

            NavMeshHit hit;
            // Snaps the candidate to the nearest navmesh point within 3 units on area mask 16; a
            // miss leaves canWalk false, and the loop tries another candidate.
            canWalk = NavMesh.SamplePosition(result, out hit, 3.0f, 16);

            if (canWalk)
            {
                float distanceFromUnit = MinDistFromUnits + 1;

                // The sampled navmesh position replaces the candidate and is shifted 2 units along
                // +z before the distance checks.
                result = hit.position;
                result += Vector3.forward * 2.0f;

                canSpawn = true;
                // Rejects the spot if any unit's sprite object is closer than MinDistFromUnits;
                // with the default 4, a unit 3.5 away forces another attempt.
                for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
                {
                    distanceFromUnit = Vector3.Distance(GameLoop.Instance.Units[i].SpriteHandler.SpriteObj.transform.position, result);
                    if (distanceFromUnit < MinDistFromUnits)
                    {
                        canSpawn = false;
                        break;
                    }
                }

                // Other boxes are checked against the same minimum distance; the list is null when
                // this is the only tagged box.
                if (otherBoxesPositions != null && otherBoxesPositions.Count > 0)
                {
                    for (int i = otherBoxesPositions.Count - 1; i >= 0; i--)
                    {
                        distanceFromUnit = Vector3.Distance(otherBoxesPositions[i], result);
                        if (distanceFromUnit < MinDistFromUnits)
                        {
                            canSpawn = false;
                            break;
                        }
                    }
                }

            }

            timeOut++;
            // After MaxPosCalcAttempts tries (100 by default) the search gives up and returns
            // Vector3.zero, which places the box at the search centre.
            if (timeOut == MaxPosCalcAttempts)
            {
                result = Vector3.zero;
                break;
            }
        };

        return result;
    }

    /// <summary>
    /// Метод вызывается в момент внедрения объекта в иерархию
    /// </summary>
    void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Отлов позиции второго ящика, если он есть
        GameObject[] boxes = GameObject.FindGameObjectsWithTag("RandomBox");
        // The list is built only when at least one other box exists, and the loop skips this
        // object itself, so with two boxes it holds one position.
        if (boxes != null && boxes.Length > 1)
        {
            otherBoxesPositions = new List<Vector3>();

            for (int i = boxes.Length - 1; i >= 0; i--)
                if (!boxes[i].Equals(gameObject))
                    otherBoxesPositions.Add(boxes[i].transform.position);
        }

        // Назначеие позиции появления ящика
        destination = GetRandomSampledPointInSquareXZ(Vector3.zero, GameLoop.Instance.CameraPan.mapX, GameLoop.Instance.CameraPan.mapY);
        // Only x is set to the destination; y and z keep their current values, and Update then
        // carries the box along them to the destination.
        transform.position = new Vector3(destination.x, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Returns every unit with its distance from this box, measured from the unit's UnitObj,
    /// ordered nearest first.
    /// </summary>
    List<DistancedEmployee> sortEmployeesByDistance()
    {
        List<DistancedEmployee> distanceList = new List<DistancedEmployee>();
        for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
            distanceList.Add(new DistancedEmployee(GameLoop.Instance.Units[i], Vector3.Distance(GameLoop.Instance.Units[i].SpriteHandler.UnitObj.transform.position, transform.position)));

        // DistancedEmployee.CompareTo compares the other distance with this one, so Sort puts the
        // farthest unit first and Reverse turns that into nearest first; distances 2, 7 and 4 end
        // up as 2, 4, 7.
        distanceList.Sort();
        distanceList.Reverse();

        return distanceList;
    }

    /// <summary>
    /// Уничтожение ящика с сюрпризом
    /// </summary>
    IEnumerator destroyWithDelay()
    {
        // Integer Random.Range excludes the upper bound, so chance is 0 to 99; the branches split
        // this into a 16-value gear band (0 to 15) and bands of 15 or 10 values, the last being 91
        // to 99.
        int chance = Random.Range(0, 100);
        string message = string.Empty;

        // From game cycle 480 on, while gears are still short of the requirement, the gear outcome
        // is forced.
        if (GameLoop.Instance.GameCycles >= 480 && LevelSystem6.Instance.CollectedGears < LevelSystem6.Instance.GearsRequirement)
            chance = 15;

        // Once collected gears exceed the requirement, a gear roll is redrawn into 20 to 99 so
        // another outcome is given; at exactly the requirement a gear can still drop.
        if (LevelSystem6.Instance.CollectedGears > LevelSystem6.Instance.GearsRequirement && chance <= 15)
            chance = Random.Range(20, 100);

        if (chance <= 15)
        {
            message = "+1    <sprite index=6>";
            LevelSystem6.Instance.CollectedGears++;

            // Reaching the requirement marks the tutorial quest as passed.
            if (LevelSystem6.Instance.CollectedGears >= LevelSystem6.Instance.GearsRequirement)
                GameLoop.Instance.Tutorial2QuestPassed = true;
        }
        else if (chance <= 30 && chance > 15)
        {            
            for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--)
                GameLoop.Instance.Units[i].RaiseWillPower(true, 5);

            message = GameLoop.Instance.ML.GetStringEx("Level8_BoxMaxWillPower");
        }
        else if (chance <= 45 && chance > 30)
        {
            List<DistancedEmployee> distanceList = sortEmployeesByDistance();
            // Only the three nearest units lose will power and stars, or fewer if fewer units
            // exist; the sprite handler is refreshed to show the new values.
            int numberOfEmployeeSlowThem = 3;
            if (distanceList.Count < numberOfEmployeeSlowThem)
                numberOfEmployeeSlowThem = distanceList.Count;

            for (int i = 0; i < numberOfEmployeeSlowThem; i++)
            {
                distanceList[i].Employee.WillPower = 0;
                distanceList[i].Employee.Stars = 0;
                distanceList[i].Employee.SpriteHandler.SetStarsAndFury(distanceList[i].Employee.Stars, distanceList[i].Employee.Fury);
            }

            message = GameLoop.Instance.ML.GetStringEx("Level8_BoxSleep");
        }
        else if (chance <= 60 && chance > 45)
        {
            List<DistancedEmployee> distanceList = sortEmployeesByDistance();
            // The same nearest-three selection, here setting fury to 5.
            int numberOfEmployeeToBang = 3;
            if (distanceList.Count < numberOfEmployeeToBang)
                numberOfEmployeeToBang = distanceList.Count;

            for (int i = 0; i < numberOfEmployeeToBang; i++)
            {
                distanceList[i].Employee.Fury = 5;
                distanceList[i].Employee.SpriteHandler.SetStarsAndFury(distanceList[i].Employee.Stars, distanceList[i].Employee.Fury);
            }

            message = GameLoop.Instance.ML.GetStringEx("Level8_BoxMaxFury");
        }
        else if (chance <= 70 && chance > 60)
        {
            // Each resource reward adds 100 to storage and is announced as "+1", matching the
            // quest display that divides stored amounts by 100.
            GameLoop.Instance.Storage.IceCubes += 100;
            message = "+1    <sprite index=2>";
        }
        else if (chance <= 80 && chance > 70)
        {
            GameLoop.Instance.Storage.Cash += 100;
            message = "+1    <sprite index=1>";
        }
        else if (chance <= 90 && chance > 80)
        {
            GameLoop.Instance.Storage.Food += 100;
            message = "+1    <sprite index=0>";
        }
        else if (chance <= 100 && chance > 90)
        {
            GameLoop.Instance.Storage.Ice += 100;
            message = "+1    <sprite index=5>";
        }

        // The result dialog appears one second after the tap, and the object is destroyed two
        // seconds after that.
        yield return new WaitForSeconds(1.0f);

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), message,
                GameLoop.Instance.ML.GetStringEx("Common_OK"), false, delegate { });

        yield return new WaitForSeconds(2.0f);
        Destroy(this.gameObject);

        yield return null;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Метод обновления
    /// </summary>
    void Update()
    {
        // Moves toward the destination at 10 units per second; once there, the sprite switches to
        // standing unless the box has already been opened.
        if (transform.position != destination)
            transform.position = Vector3.MoveTowards(transform.position, destination, Time.deltaTime * 10.0f);
        else
            if (spriteRenderer.sprite != BoxOpened && spriteRenderer.sprite != BoxStanding)
            (spriteRenderer).sprite = BoxStanding;

        // Reacts to a mouse-button release or a moved or stationary touch, but not while the
        // pointer is over UI; the ray still uses Input.mousePosition.
        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary()))
        {
            if (!PlatformSpecific.IsPointerOverGameObjectEx())
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // The box opens only if the ray hits this object and Time.timeScale equals the
                // balance game speed; at any other time scale the tap is ignored.
                if (Physics.Raycast(ray, out hit))
                    if (hit.transform.gameObject.Equals(this.gameObject) && Time.timeScale == GameLoop.Instance.Balance.GameSpeed)
                    {
                        GameObject particles = Instantiate(Particles);
                        particles.transform.position = transform.position;
                        Destroy(particles, 2.0f);
                        spriteRenderer.sprite = BoxOpened;
                        // Removing the collider stops later raycasts from hitting the box, so the
                        // outcome coroutine starts only once.
                        Destroy(GetComponent<SphereCollider>());
                        StartCoroutine(destroyWithDelay());
                    }
            }
        }
    }
}
