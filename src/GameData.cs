/*
 * Saves and restores a whole game session as one encrypted binary snapshot, and keeps a plain-text
 * score log beside it. Save builds a GameData whose Get copies state out of the GameLoop singleton
 * (camera, flags, action schedule, units, sites, storage and the beaver event) into private
 * serializable fields. It then writes that object with BinaryFormatter through a DES CryptoStream.
 * Load runs the same path backwards, with a binder that admits only the snapshot's own types, and
 * calls Set to push the fields back into GameLoop. Both directions need GameLoop.Instance and its
 * sites to already exist in the running scene.
 */
using System.IO;
using AdditionalExtensionMethods;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lazily created singleton that owns the two file paths and the most recent snapshot object.
/// </summary>
public class GameDataSerialization
{
    /// <summary>
    /// BinaryFormatter writes every instance field, private ones included, so adding, removing or
    /// renaming a field here makes older snapshot files fail to load.
    /// </summary>
    [System.Serializable]
    private class GameData
    {
        /// <summary>
        /// Holds only the X and Z of GameLoop's transform; Set keeps whatever Y the transform
        /// already has.
        /// </summary>
        float[] cameraXZ;
        int cookies;
        bool questPassed;
        IrritatingBeaversData irritatingBeaversData;
        bool event1Finished;
        bool event2Finished;
        int event1Start;
        int event2Start;
        bool canHug;
        bool canPraise;
        bool canInspire;
        bool canKick;
        bool onStimulants;
        bool trainingMode;
        int gameCycles;
        int globalID;
        /// <summary>
        /// These two arrays are filled together from ActionsSchedule and handed back together to
        /// From2DGameActionsArray, so they must stay paired.
        /// </summary>
        int[] actionsScheduleCycles;
        GameActions[,] actionsScheduleData;
        /// <summary>
        /// Indexed by a fixed site order that GetSitesData and SetSitesData must both follow.
        /// </summary>
        SiteData[] sitesDataArray;
        StorageData storageData;
        UnitData[] unitsDataArray;
        int totalBuiders, totalCooks, totalIceHandlers, totalPorters, totalIceDealers, totalFishers, totalMeteoriteCatchers, totalVendors, totalOthers;
        /// <summary>
        /// BinaryFormatter does not run constructors when reading, so this one only matters for
        /// Save, where Get is called right after it.
        /// </summary>
        public GameData() { }

        /// <summary>
        /// Snapshot step: reads live state from GameLoop into the fields; Save calls it on a fresh
        /// instance before serializing.
        /// </summary>
        public void Get()
        {
            cameraXZ = new float[2] { GameLoop.Instance.transform.position.x, GameLoop.Instance.transform.position.z };
            cookies = GameLoop.Instance.Cookies;
            questPassed = GameLoop.Instance.QuestPassed;
            // The constructor of IrritatingBeaversData reads the live event itself, so building it
            // here is the capture.
            irritatingBeaversData = new IrritatingBeaversData();
            event1Finished = GameLoop.Instance.Event1Finished;
            event2Finished = GameLoop.Instance.Event2Finished;
            canHug = GameLoop.Instance.CanGiveCandy;
            canPraise = GameLoop.Instance.CanGiveCoffee;
            canInspire = GameLoop.Instance.CanKiss;
            canKick = GameLoop.Instance.CanYell;
            onStimulants = GameLoop.Instance.OnStimulants;
            trainingMode = GameLoop.Instance.ActionsUIController.TrainingMode;
            globalID = GameLoop.Instance.GlobalID;
            gameCycles = GameLoop.Instance.GameCycles;
            event1Start = GameLoop.Instance.Balance.Event1Start;
            event2Start = GameLoop.Instance.Balance.Event2Start;
            actionsScheduleCycles = GameLoop.Instance.ActionsSchedule.ToIntArray();
            // The 20 is passed through to the schedule's conversion unchanged; Set does not pass
            // it back, so the cycles array and this 2D array carry the full schedule on their own.
            actionsScheduleData = GameLoop.Instance.ActionsSchedule.To2DGameActionsArray(20);
            GetUnitsData();
            GetSitesData();
            // Built after the sites, and like the beaver data it reads GameLoop.Instance.Storage
            // in its own constructor.
            storageData = new StorageData();
        }

        /// <summary>
        /// Restore step: writes the loaded fields back into GameLoop in an order the later steps
        /// depend on, ending with the global ID and a reselection.
        /// </summary>
        public void Set()
        {
            // Only X and Z were saved, so the current height of the transform is kept.
            GameLoop.Instance.transform.position = new Vector3(cameraXZ[0], GameLoop.Instance.transform.position.y, cameraXZ[1]);
            GameLoop.Instance.Cookies = cookies;
            GameLoop.Instance.QuestPassed = questPassed;

            // A passed quest removes the teacher object from the scene; the null check skips this
            // when that object is already gone.
            if (questPassed && GameLoop.Instance.TeacherController != null)
            {
                GameObject.Destroy(GameLoop.Instance.TeacherController.gameObject);
            }

            // Runs before the units are created; it destroys and rebuilds the logs object when the
            // event was active at save time.
            irritatingBeaversData.SetIrritatingBeaversData();
            GameLoop.Instance.Event1Finished = event1Finished;
            GameLoop.Instance.Event2Finished = event2Finished;
            GameLoop.Instance.CanGiveCandy = canHug;
            GameLoop.Instance.CanGiveCoffee = canPraise;
            GameLoop.Instance.CanKiss = canInspire;
            GameLoop.Instance.CanYell = canKick;
            GameLoop.Instance.OnStimulants = onStimulants;
            GameLoop.Instance.ActionsUIController.TrainingMode = trainingMode;
            GameLoop.Instance.GameCycles = gameCycles;
            GameLoop.Instance.Balance.Event1Start = event1Start;
            GameLoop.Instance.Balance.Event2Start = event2Start;
            // The cycles and the 2D action data are handed back as the pair that Get produced.
            GameLoop.Instance.ActionsSchedule.From2DGameActionsArray(actionsScheduleCycles, actionsScheduleData);
            // Units must exist before SetUnitsData can copy data onto them, so this call has to
            // come first.
            CreateUnitsFromUnitData();
            // Saved records are matched to live units purely by list index, so their order must
            // follow the order in which the units were added.
            SetUnitsData();
            // SetSitesData also writes Busy and Positions onto Storage, and SetStorageData then
            // writes them again from its own copy.
            SetSitesData();
            storageData.SetStorageData();
            // Restored after units and sites are set up, so the saved value is the one left in
            // GameLoop.
            GameLoop.Instance.GlobalID = globalID;

            // If an employee is selected after loading, it is selected again through
            // SelectEmployee.
            if (GameLoop.Instance.GetSelectedEmployee() != null)
            {
                GameLoop.Instance.SelectEmployee(GameLoop.Instance.SelectedEmployee);
            }
        }

        void GetSitesData()
        {
            // Eight fixed slots: 0 Castle, 1 Storage, 2 IceWorshop, 3 FishersCabin, 4
            // IceDealersCabin, 5 MeteoriteCatchersCabin, 6 VendorsCabin, 7 CookShop.
            sitesDataArray = new SiteData[8];
            sitesDataArray[0] = new SiteData(GameLoop.Instance.Castle);
            sitesDataArray[1] = new SiteData(GameLoop.Instance.Storage);
            sitesDataArray[2] = new SiteData(GameLoop.Instance.IceWorshop);
            sitesDataArray[3] = new SiteData(GameLoop.Instance.FishersCabin);
            sitesDataArray[4] = new SiteData(GameLoop.Instance.IceDealersCabin);
            sitesDataArray[5] = new SiteData(GameLoop.Instance.MeteoriteCatchersCabin);
            sitesDataArray[6] = new SiteData(GameLoop.Instance.VendorsCabin);
            sitesDataArray[7] = new SiteData(GameLoop.Instance.CookShop);
        }

        /// <summary>
        /// Must use the same slot order as GetSitesData, otherwise one site's state lands on
        /// another.
        /// </summary>
        void SetSitesData()
        {
            sitesDataArray[0].SetSiteData(GameLoop.Instance.Castle);
            sitesDataArray[1].SetSiteData(GameLoop.Instance.Storage);
            sitesDataArray[2].SetSiteData(GameLoop.Instance.IceWorshop);
            sitesDataArray[3].SetSiteData(GameLoop.Instance.FishersCabin);
            sitesDataArray[4].SetSiteData(GameLoop.Instance.IceDealersCabin);
            sitesDataArray[5].SetSiteData(GameLoop.Instance.MeteoriteCatchersCabin);
            sitesDataArray[6].SetSiteData(GameLoop.Instance.VendorsCabin);
            sitesDataArray[7].SetSiteData(GameLoop.Instance.CookShop);
        }

        /// <summary>
        /// Records the per-role totals and one UnitData per unit; with a null or empty Units list,
        /// unitsDataArray stays null.
        /// </summary>
        void GetUnitsData()
        {
            totalBuiders = GameLoop.Instance.totalBuilders;
            totalCooks = GameLoop.Instance.totalCooks;
            totalIceHandlers = GameLoop.Instance.totalIceHandlers;
            totalIceDealers = GameLoop.Instance.totalIceDealers;
            totalFishers = GameLoop.Instance.totalFishers;
            totalMeteoriteCatchers = GameLoop.Instance.totalMeteoriteCatchers;
            totalVendors = GameLoop.Instance.totalVendors;
            totalOthers = GameLoop.Instance.totalOthers;

            if (GameLoop.Instance.Units != null && GameLoop.Instance.Units.Count > 0)
            {
                unitsDataArray = new UnitData[GameLoop.Instance.Units.Count];

                // Counts down from Count-1 to 0; with three units the loop visits 2, 1, 0, so slot
                // i always matches Units[i].
                for (int i = GameLoop.Instance.Units.Count; i-- > 0;)
                {
                    unitsDataArray[i] = new UnitData(GameLoop.Instance.Units[i]);
                }
            }
        }

        void SetUnitsData()
        {
            // Applies nothing unless the live unit count equals the saved count, e.g. 4 saved
            // records and 4 units after CreateUnitsFromUnitData.
            if (GameLoop.Instance.Units != null && GameLoop.Instance.Units.Count > 0 && unitsDataArray.Length == GameLoop.Instance.Units.Count)
            {
                for (int i = GameLoop.Instance.Units.Count; i-- > 0;)
                {
                    unitsDataArray[i].SetEmployeeData(GameLoop.Instance.Units[i]);
                }
            }
        }

        /// <summary>
        /// Adds one unit per saved record at the entrance; their positions are set afterwards by
        /// SetEmployeeData.
        /// </summary>
        void CreateUnitsFromUnitData()
        {
            // A save taken with no units holds no array.
            for(int i = 0; unitsDataArray != null && i < unitsDataArray.Length; i++)
            {
                // UnitType holds only a full type name with no assembly, so Type.GetType resolves
                // it in the calling assembly or the core library.
                GameLoop.Instance.UpgradeSystem.AddUnit(System.Type.GetType(unitsDataArray[i].UnitType), Destinations.Entrance.position);
            }
        }

        /// <summary>
        /// Per-site busy flag and positions, plus the Castle's Prebuilt value.
        /// </summary>
        [System.Serializable]
        private class SiteData
        {
            /// <summary>
            /// Filled only when the site is a Castle; for every other site it stays 0 and is never
            /// applied.
            /// </summary>
            int castleDone;
            bool busy;
            CustomVector2[] positions;

            public SiteData(Site site)
            {
                busy = site.Busy;
                positions = site.Positions;

                // Only the Castle has a Prebuilt value, so it is read only after the type check.
                if (site is Castle)
                {
                    Castle castle = (Castle)site;
                    castleDone = castle.Prebuilt;
                }
            }

            /// <summary>
            /// Must receive the same kind of site the record was built from, so the Castle value is
            /// written back only to a Castle.
            /// </summary>
            public void SetSiteData(Site site)
            {
                site.Busy = busy;
                site.Positions = positions;

                if (site is Castle)
                {
                    Castle castle = (Castle)site;
                    castle.Prebuilt = castleDone;
                }
            }
        }

        /// <summary>
        /// Storage's resource counts on top of the busy flag and positions that its SiteData entry
        /// also holds.
        /// </summary>
        [System.Serializable]
        private class StorageData
        {
            int ice;
            int iceCubes;
            int fish;
            int food;
            int meteorites;
            int cash;
            bool busy;
            CustomVector2[] positions;

            /// <summary>
            /// Reads GameLoop.Instance.Storage directly, so it can only be built while that storage
            /// exists.
            /// </summary>
            public StorageData()
            {
                ice = GameLoop.Instance.Storage.Ice;
                iceCubes = GameLoop.Instance.Storage.IceCubes;
                fish = GameLoop.Instance.Storage.Fish;
                food = GameLoop.Instance.Storage.Food;
                meteorites = GameLoop.Instance.Storage.Meteorites;
                cash = GameLoop.Instance.Storage.Cash;
                busy = GameLoop.Instance.Storage.Busy;
                positions = GameLoop.Instance.Storage.Positions;
            }

            /// <summary>
            /// Writes the counts back, then Busy and Positions, replacing what SetSitesData wrote
            /// moments before.
            /// </summary>
            public void SetStorageData()
            {
                GameLoop.Instance.Storage.Ice = ice;
                GameLoop.Instance.Storage.IceCubes = iceCubes;
                GameLoop.Instance.Storage.Fish = fish;
                GameLoop.Instance.Storage.Food = food;
                GameLoop.Instance.Storage.Meteorites = meteorites;
                GameLoop.Instance.Storage.Cash = cash;
                GameLoop.Instance.Storage.Busy = busy;
                GameLoop.Instance.Storage.Positions = positions;
            }
        }

        /// <summary>
        /// Snapshot of one Employee: identity, mood and work state, cargo, plus the agent's
        /// position and destination projected onto X and Z.
        /// </summary>
        [System.Serializable]
        private class UnitData
        {
            // The type's name: a System.Type does not serialize on this runtime.
            public string UnitType;
            int id;
            string name;
            string localizedPosition;
            StatusImages statusImage;
            bool stuck;
            int stuckTimeSpent;
            int eventDataInt;
            int willPower;
            int willPowerStarvation;
            int fury;
            int stars;
            float performance;
            Tasks task;
            /// <summary>
            /// Stored as X and Z only; on restore ToVector3 puts Y at 0.
            /// </summary>
            SVector2 position;
            SVector2 destination;
            float speed;
            bool spriteRendererEnabled;
            bool navMeshAgentEnabled;
            bool touched;
            bool selected;
            CargoTypes cargo;
            CargoTypes resourceCargo;
            CargoTypes productCargo;
            float speedWithCargo;
            int canCarry;
            int resourceAmmount;
            int processedAmmount;
            bool isReserved;
            LogicalDestinations previousLogicalDestination;
            LogicalDestinations logicalDestination;
            int positionIndex;

            /// <summary>
            /// Reads from both the Employee and its SpriteHandler, including the renderer, the
            /// NavMeshAgent and the unit object's transform.
            /// </summary>
            public UnitData(Employee employee)
            {
                id = employee.SpriteHandler.ID;
                name = employee.SpriteHandler.Name;
                localizedPosition = employee.SpriteHandler.LocalizedPosition;
                statusImage = employee.StatusImage;
                stuck = employee.Stuck;
                stuckTimeSpent = employee.StuckTimeSpent;
                eventDataInt = employee.EventDataInt;
                willPower = employee.WillPower;
                willPowerStarvation = employee.WillPowerStarvation;
                fury = employee.Fury;
                stars = employee.Stars;
                performance = employee.Performance;
                task = employee.Task;
                // The runtime type of the employee is recorded so CreateUnitsFromUnitData can add
                // a unit of the same class.
                UnitType = employee.GetType().FullName;

                spriteRendererEnabled = employee.SpriteHandler.SpriteRenderer.enabled;
                navMeshAgentEnabled = employee.SpriteHandler.NavMeshAgent.enabled;
                touched = employee.SpriteHandler.Touched;
                selected = employee.SpriteHandler.Selected;
                speed = employee.SpriteHandler.NavMeshAgent.speed;
                position = new SVector2(employee.SpriteHandler.UnitObj.transform.position.x, employee.SpriteHandler.UnitObj.transform.position.z);
                destination = new SVector2(employee.SpriteHandler.NavMeshAgent.destination.x, employee.SpriteHandler.NavMeshAgent.destination.z);

                cargo = employee.Cargo;
                resourceCargo = employee.ResourceCargo;
                productCargo = employee.ProductCargo;
                speed = employee.Speed;
                speedWithCargo = employee.SpeedWithCargo;
                canCarry = employee.CanCarry;
                resourceAmmount = employee.ResourceAmmount;
                processedAmmount = employee.ProcessedAmmount;
                isReserved = employee.IsReserved;
                previousLogicalDestination = employee.PreviousLogicalDestination;
                logicalDestination = employee.LogicalDestination;
                positionIndex = employee.PositionIndex;
            }

            /// <summary>
            /// Copies the fields back, then moves the agent; both the SpriteHandler and its
            /// NavMeshAgent must already exist.
            /// </summary>
            public void SetEmployeeData(Employee employee)
            {
                employee.SpriteHandler.ID = id;
                employee.SpriteHandler.Name = name;
                // The unit's GameObject is renamed as well, so its name in the scene matches the
                // restored one.
                employee.SpriteHandler.UnitObj.name = name;
                employee.SpriteHandler.LocalizedPosition = localizedPosition;
                employee.StatusImage = statusImage;
                employee.Stuck = stuck;
                employee.StuckTimeSpent = stuckTimeSpent;
                employee.EventDataInt = eventDataInt;
                employee.WillPower = willPower;
                employee.WillPowerStarvation = willPowerStarvation;
                employee.Fury = fury;
                employee.Stars = stars;
                employee.Performance = performance;
                employee.Task = task;
                employee.SpriteHandler.SpriteRenderer.enabled = spriteRendererEnabled;
                employee.SpriteHandler.NavMeshAgent.enabled = navMeshAgentEnabled;
                employee.SpriteHandler.Touched = touched;
                employee.SpriteHandler.Selected = selected;
                employee.SpriteHandler.NavMeshAgent.speed = speed;

                employee.Cargo = cargo;
                employee.ResourceCargo = resourceCargo;
                employee.ProductCargo = productCargo;
                employee.Speed = speed;
                employee.SpeedWithCargo = speedWithCargo;
                employee.CanCarry = canCarry;
                employee.ResourceAmmount = resourceAmmount;
                employee.ProcessedAmmount = processedAmmount;
                employee.IsReserved = isReserved;
                employee.PreviousLogicalDestination = previousLogicalDestination;
                employee.LogicalDestination = logicalDestination;
                employee.PositionIndex = positionIndex;
                // Any exception from the agent calls is swallowed, so one unit that cannot be
                // placed does not stop the rest of the load.
                try
                {
                    // Warp returns false when the saved point cannot be placed on the NavMesh;
                    // only a successful warp is followed by a new destination.
                    if (employee.SpriteHandler.NavMeshAgent.Warp(position.ToVector3()))
                    {
                        employee.SpriteHandler.NavMeshAgent.SetDestination(destination.ToVector3());
                    }
                    else
                    {
                        // Fallback spot: the last entry of Storage.Positions, which needs at least
                        // one entry.
                        var positions = GameLoop.Instance.Storage.Positions;

                        // If this warp fails too, the unit is left where AddUnit put it and gets
                        // no destination.
                        if (employee.SpriteHandler.NavMeshAgent.Warp(positions[positions.Length - 1].ToVector3()))
                        {
                            employee.SpriteHandler.NavMeshAgent.SetDestination(destination.ToVector3());
                        }
                    }
                }
                catch
                {

                }
            }
        }
    }

    /// <summary>
    /// Captures the beaver event only while its logs object exists and the component is enabled;
    /// otherwise irritatingBeaversEnabled stays false and a load clears the event.
    /// </summary>
    [System.Serializable]
    public class IrritatingBeaversData
    {
        bool irritatingBeaversSuccess;
        bool irritatingBeaversEnabled;
        bool[] logConditions;
        int eventStartTime;
        int timeSinceEventStart;
        bool[] disabled;
        int lastLogSpawnTime;
        int timeSinceLastLogSpawn;
        int logIndex;
        bool spawnLog;

        public IrritatingBeaversData()
        {
            // With no logs object or a disabled component every field keeps its default, which Set
            // treats as an event that was not running.
            if (GameLoop.Instance.LogsInstance != null)
            {
                if (GameLoop.Instance.IrritatingBeavers.enabled)
                {
                    irritatingBeaversSuccess = GameLoop.Instance.IrritatingBeavers.Success;
                    irritatingBeaversEnabled = true;
                    // One flag per log, holding whether that log's GameObject was active.
                    logConditions = new bool[GameLoop.Instance.IrritatingBeavers.Logs.Length];

                    for (int i = GameLoop.Instance.IrritatingBeavers.Logs.Length; i-- > 0;)
                    {
                        logConditions[i] = GameLoop.Instance.IrritatingBeavers.Logs[i].gameObject.activeSelf;
                    }

                    eventStartTime = GameLoop.Instance.IrritatingBeavers.EventStartTime;
                    timeSinceEventStart = GameLoop.Instance.IrritatingBeavers.TimeSinceEventStart;
                    disabled = GameLoop.Instance.IrritatingBeavers.Disabled;
                    lastLogSpawnTime = GameLoop.Instance.IrritatingBeavers.LastLogSpawnTime;
                    timeSinceLastLogSpawn = GameLoop.Instance.IrritatingBeavers.TimeSinceLastLogSpawn;
                    logIndex = GameLoop.Instance.IrritatingBeavers.LogIndex;
                    spawnLog = GameLoop.Instance.IrritatingBeavers.SpawnLog;
                }
            }
        }

        /// <summary>
        /// Always gets rid of any current logs object; a fresh one is created only when the event
        /// was enabled at save time.
        /// </summary>
        public void SetIrritatingBeaversData()
        {
            if (irritatingBeaversEnabled)
            {
                // Any logs object from before the load is destroyed first, so at most one instance
                // remains.
                if (GameLoop.Instance.LogsInstance != null)
                {
                    GameLoop.Instance.DestroyLogsInstance();
                }

                GameLoop.Instance.InstantiateLogs();
                // The component is fetched again because the previous reference belonged to the
                // destroyed instance.
                GameLoop.Instance.IrritatingBeavers = GameLoop.Instance.LogsInstance.GetComponent<IrritatingBeavers>();
                // Marks the new component as restored from a snapshot before the saved values are
                // copied onto it.
                GameLoop.Instance.IrritatingBeavers.EventLoadedFromSave = true;
                GameLoop.Instance.IrritatingBeavers.Success = irritatingBeaversSuccess;

                // Walks the new instance's logs by index, so logConditions needs at least as many
                // entries as the new Logs array.
                for (int i = GameLoop.Instance.IrritatingBeavers.Logs.Length; i-- > 0;)
                {
                    GameLoop.Instance.IrritatingBeavers.Logs[i].gameObject.SetActive(logConditions[i]);
                }

                GameLoop.Instance.IrritatingBeavers.EventStartTime = eventStartTime;
                GameLoop.Instance.IrritatingBeavers.TimeSinceEventStart = timeSinceEventStart;
                GameLoop.Instance.IrritatingBeavers.Disabled = disabled;
                GameLoop.Instance.IrritatingBeavers.LastLogSpawnTime = lastLogSpawnTime;
                GameLoop.Instance.IrritatingBeavers.TimeSinceLastLogSpawn = timeSinceLastLogSpawn;
                GameLoop.Instance.IrritatingBeavers.LogIndex = logIndex;
                GameLoop.Instance.IrritatingBeavers.SpawnLog = spawnLog;
            }
            else
            {
                // A save taken without an active event clears any event present now.
                if (GameLoop.Instance.LogsInstance != null)
                {
                    GameLoop.Instance.DestroyLogsInstance();
                }
            }
        }
    }

    /// <summary>
    /// X/Z pair that BinaryFormatter stores for unit positions and destinations.
    /// </summary>
    [System.Serializable]
    public class SVector2
    {
        public float X, Z;

        public SVector2(float x, float z)
        {
            X = x;
            Z = z;
        }

        public Vector3 ToVector3()
        {
            // Y is fixed at 0; Warp and SetDestination then work from that point.
            return new Vector3(X, 0, Z);
        }
    }

    // Only lets the snapshot's own data types be read back
    private sealed class SaveDataBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Runs during Load only; every type named in the stream passes through here before it is
        /// created.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Returns null instead of throwing when the name is not found, and a null type is
            // rejected below.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName, false);
            System.Type elementType = type;
            // Peels off array layers, so UnitData[] checks UnitData and GameActions[,] checks
            // GameActions.
            while (elementType != null && elementType.IsArray)
            {
                elementType = elementType.GetElementType();
            }
            // Allowed: primitives, string, GameData and its nested types, IrritatingBeaversData,
            // SVector2, CustomVector2 and the five listed types. A new field of any other type
            // also has to be listed here.
            if (elementType == null || !(elementType.IsPrimitive || elementType == typeof(string) || elementType == typeof(GameData) || elementType.DeclaringType == typeof(GameData) || elementType == typeof(IrritatingBeaversData) || elementType == typeof(SVector2) || elementType == typeof(CustomVector2)
                || elementType == typeof(GameActions) || elementType == typeof(StatusImages) || elementType == typeof(Tasks) || elementType == typeof(CargoTypes) || elementType == typeof(LogicalDestinations)))
            {
                // Load catches this and returns false, so a rejected type is reported like any
                // other load failure.
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }
    }

    public string SaveFilePath;
    public string LogFilePath;
    private GameData gameData;
    private static GameDataSerialization instance;
    private GameDataSerialization()
    {
        // The data folder plus the product name and a fixed suffix; for a product named Demo the
        // file is DemoSnapshot.bin.
        SaveFilePath = Application.persistentDataPath + Path.DirectorySeparatorChar + Application.productName + "Snapshot.bin";
        LogFilePath = Application.persistentDataPath + Path.DirectorySeparatorChar + Application.productName + ".log";
    }

    /// <summary>
    /// Created on first access and reused for every later call.
    /// </summary>
    public static GameDataSerialization Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameDataSerialization();
            }
            return instance;
        }
    }

    /// <summary>
    /// Appends one line per call; File.AppendText creates the log if it does not exist.
    /// </summary>
    public void SaveScore()
    {
        using (var sw = File.AppendText(LogFilePath))
        { 
            // Time, level (the active scene's build index cast to GameLevels), castle Prebuilt,
            // the rounded-down percentage such as 0.456 giving 45%, and the time-left text.
            sw.WriteLine(System.DateTime.Now + " " + (GameLevels)SceneManager.GetActiveScene().buildIndex + " -> " + GameLoop.Instance.Castle.Prebuilt + " (" + (int)(GameLoop.Instance.HeaderControllerEx.GetCastleDonePerc() * 100) + "%) " + GameLoop.Instance.HeaderControllerEx.TimeLeftText.text);
            // Set only after WriteLine returns, so a failed write leaves ScoreSaved unchanged.
            GameLoop.Instance.ScoreSaved = true;
        }    
    }

    public void DeleteScoreboard()
    {
        if (File.Exists(LogFilePath))
        {
            File.Delete(LogFilePath);
        }
    }

    /// <summary>
    /// Returns the whole log as one string, or null when no log file exists.
    /// </summary>
    public string GetScores()
    {
        if (File.Exists(LogFilePath))
        {
            return File.ReadAllText(LogFilePath);
        }

        return null;
    }

    /// <summary>
    /// Returns true only when the file exists, decrypts, passes the binder, casts to GameData and
    /// Set finishes; any exception is logged and gives false.
    /// </summary>
    public bool Load()
    {
        if (File.Exists(SaveFilePath))
        {
            try
            {
                using (FileStream fs = File.Open(SaveFilePath, FileMode.Open))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // Without the binder any serializable type named in the file could be created;
                    // with it, only the listed ones.
                    bf.Binder = new SaveDataBinder();
                    // Key and IV must be byte-for-byte the same as in Save, or the stream cannot
                    // be decrypted.
                    byte[] key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                    byte[] iv = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10 };
                    using (System.Security.Cryptography.CryptoStream stream = new System.Security.Cryptography.CryptoStream(
                        fs,
                        new System.Security.Cryptography.DESCryptoServiceProvider().CreateDecryptor(key, iv), System.Security.Cryptography.CryptoStreamMode.Read))
                    {
                        // The CryptoStream is closed before Set runs, so applying the data no
                        // longer depends on the file.
                        gameData = (GameData)bf.Deserialize(stream);
                    }
                    // Set is inside the try, so an exception while applying the data also returns
                    // false.
                    gameData.Set();
                    return true;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.ToString());
                return false;
            }
        }
        return false; //save file does not exist
    }

    /// <summary>
    /// Overwrites the snapshot with the current state; returns false and logs the exception on any
    /// failure.
    /// </summary>
    public bool Save()
    {
        try
        {
            // File.Create replaces any existing snapshot, so a failure after this point leaves no
            // earlier save behind.
            using (FileStream fs = File.Create(SaveFilePath))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                gameData = new GameData();
                // Get must run before serializing, since a freshly built GameData holds only
                // defaults.
                gameData.Get();
                byte[] key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                byte[] iv = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10 };
                using (System.Security.Cryptography.CryptoStream stream = new System.Security.Cryptography.CryptoStream(
                    fs,
                    new System.Security.Cryptography.DESCryptoServiceProvider().CreateEncryptor(key, iv), System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    // Disposing the CryptoStream writes the final encrypted block; it is closed
                    // before the FileStream, so the file is complete when both blocks end.
                    bf.Serialize(stream, gameData);
                }
            }
            // Reached only after both streams are closed without an exception.
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.ToString());
            return false;
        }
    }
}
