/*
 * Abstract base for a worker unit whose behaviour advances one step per call to AI(). AI() counts
 * stuck time, drains willpower through UpdateMentalState, turns willpower stars into Performance,
 * and sends the unit back to its job, to storage, to sleep or into a fury wander. Work() drives
 * the job cycle: fetch ResourceCargo from storage when a subclass sets one, process at the
 * Workplace at CanHandle × Performance per call until ProcessedAmmount reaches CanCarry, then
 * carry ProductCargo to storage through DeliverCargo. Storage stock is read and changed directly
 * on GameLoop.Instance.Storage, and IsReserved is the one flag marking an unfinished storage trip
 * for both fetching and delivering. Field initializers read GameLoop.Instance.Balance, so that
 * instance and its Balance must exist before any subclass is constructed.
 */
using UnityEngine;
using SWS;
using System.Linq;

public abstract class Employee
{
    public SpriteHandler SpriteHandler;
    public Tasks Task;
    /// <summary>
    /// Units processed per Work() pass at Performance 1; subclasses set it, e.g. Fisher uses
    /// FishProduction × FishFactor.
    /// </summary>
    public int CanHandle;
    public LogicalDestinations Workplace;
    public bool Distracted;
    public bool IsTargeted;
    public StatusImages StatusImage;
    public bool Stuck;
    public bool CompletelyStuck;
    /// <summary>
    /// Incremented once per AI() call while Stuck or CompletelyStuck; AI() resets it to 0 when it
    /// releases a unit on event value 13.
    /// </summary>
    public int StuckTimeSpent;
    /// <summary>
    /// Multiplier on CanHandle; AI() sets it to Stars × PercentsPerStar each call, then overrides
    /// it with 1 when distracted or targeted and with 1.5 in fury.
    /// </summary>
    public float Performance;
    /// <summary>
    /// Triple-output mode: while set and at the Workplace, Work() triples CanCarry and runs three
    /// processing passes per call; unloadCargo and ClearReservation end it.
    /// </summary>
    public bool PerformanceX3;
    /// <summary>
    /// Keeps the one-time X3 setup (animation, tripling output already made) to once per delivery
    /// cycle.
    /// </summary>
    public bool PerformanceX3AnimationShown;
    /// <summary>
    /// What the unit is visibly carrying; set on loading or delivering, cleared while processing at
    /// the Workplace and after unloading.
    /// </summary>
    public CargoTypes Cargo;
    /// <summary>
    /// Input drawn from storage; None makes Work() take the producer branch that needs no input.
    /// </summary>
    public CargoTypes ResourceCargo;
    public CargoTypes ProductCargo;
    public float Speed;
    public float SpeedWithCargo;
    public int ResourceAmmount;
    /// <summary>
    /// Output made so far; delivery starts when it equals CanCarry exactly.
    /// </summary>
    public int ProcessedAmmount;
    /// <summary>
    /// Set while a storage trip, fetch or delivery, is underway; it does not set any storage stock
    /// aside.
    /// </summary>
    public bool IsReserved;
    public LogicalDestinations PreviousLogicalDestination;
    public LogicalDestinations LogicalDestination;
    public bool Rewarded;
    /// <summary>
    /// Number of UpdateMentalState calls that skip the willpower drain, one consumed per call.
    /// </summary>
    public int StimulantTimeLeft;
    public bool WorksFacingRight;

    public bool Afflicted;
    /// <summary>
    /// -1 means no event; AI() reacts to the value 13 on a completely stuck unit.
    /// </summary>
    public int EventDataInt = -1;

    // mental health
    public int WillPower = GameLoop.Instance.Balance.WillPower;
    public int MaxWillPower = GameLoop.Instance.Balance.MaxWillPower;
    public int Fury = GameLoop.Instance.Balance.Fury;
    public int MaxFury = GameLoop.Instance.Balance.MaxFury;

    /// <summary>
    /// Willpower per star: with the GameBalance defaults 60 / 5 = 12, so 60 willpower is 5 stars.
    /// </summary>
    public int WillPowerFraction = GameLoop.Instance.Balance.MaxWillPower / GameLoop.Instance.Balance.WillPowerStars;
    public int Stars = GameLoop.Instance.Balance.WillPowerStars;
    /// <summary>
    /// Performance per star: with 5 stars this is 0.2, so a full 5 stars gives Performance 1.
    /// </summary>
    public float PercentsPerStar = 1f / GameLoop.Instance.Balance.WillPowerStars;
    int[] targetedCargoAmmountEx = new int[2];

    /// <summary>
    /// Load size for one trip; Work() triples it in X3 mode and unloadCargo or ClearReservation
    /// restore the Balance value.
    /// </summary>
    public int CanCarry = GameLoop.Instance.Balance.CanCarry;
    public int WillPowerStarvation = GameLoop.Instance.Balance.WillPowerStarvation;

    // help fields
    public int PositionIndex = -1;
    /// <summary>
    /// Scratch buffer filled by GetTargetedCargoAmmountEx: [0] current stock, [1] capacity.
    /// </summary>
    int[] targetedCargoAmmountExFrom = new int[2];
    int[] targetedCargoAmmountExTo = new int[2];

    public virtual void AI()
    {
        if (IsTargeted)
        {
            SpriteHandler.WanderingAI.enabled = false;
        }

        if (Stuck || CompletelyStuck)
        {
            StuckTimeSpent++;
        }

        // Frees a completely stuck, non-Afflicted unit after at least 5 stuck calls when
        // EventDataInt is 13, then refreshes its status image.
        if (CompletelyStuck && !Afflicted && EventDataInt == 13 && StuckTimeSpent >= 5)
        {
            EventDataInt = -1;
            StuckTimeSpent = 0;
            CompletelyStuck = false;
            UnitStatusManager.DetermineSetAndShowStatusImage(this);
        }

        // Uses Stars from the previous UpdateMentalState call, since this call's update runs
        // further down; e.g. 3 stars × 0.2 = 0.6.
        Performance = Stars * PercentsPerStar;

        // Fires once, when willpower reaches 0: a unit away from both workplace and storage drops
        // its destination, one at either keeps it.
        if(StatusImage != StatusImages.Sleep && WillPower == 0 && !Distracted && SpriteHandler.NavMeshAgent.enabled) // Falling asleep
        {            
            UnitStatusManager.SetAndShowStatusImage(this, StatusImages.Sleep);
            if (!SpriteHandler.CurrentlyAt(Workplace) && !SpriteHandler.CurrentlyAt(LogicalDestinations.Storage))            
                SpriteHandler.ClearDestinationData();                            
        }

        // Needs willpower left and fury below the maximum; PositionIndex -1 with a recorded
        // previous destination sends the unit back there.
        if (WillPower > 0 && PositionIndex == -1 && PreviousLogicalDestination != LogicalDestinations.None && Fury != MaxFury) //Return to workplace, 0 - current Container/Row                
        {
            SpriteHandler.WanderingAI.enabled = false;
            SpriteHandler.SetDestination(PreviousLogicalDestination);
        }
        else if (Task == Tasks.Wait && !SpriteHandler.CurrentlyAt(LogicalDestinations.Storage))   // resume on coming back from kiss or scold     
        {
            SpriteHandler.WanderingAI.enabled = false;
            SpriteHandler.SetDestination(LogicalDestinations.Storage);            
            UpdateMentalState(true);
            return;
        }

        UpdateMentalState(true);

        // Below MaxFury the unit works; at MaxFury it leaves work to wander.
        if (Fury != MaxFury)
        {            
            SpriteHandler.WanderingAI.enabled = false;

            // A completely stuck unit with any stars stands still; a merely stuck one walks back
            // to its Workplace before standing.
            if (CompletelyStuck && Stars != 0)
            {
                SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Stand, false);
            }
            else if (Stuck)
            {
                if (!SpriteHandler.CurrentlyAt(Workplace))
                    SpriteHandler.SetDestination(Workplace);
                else if (Stars > 0)
                    SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Stand, false);
            }
            else
            {
                // Work() runs only with willpower left; distraction or targeting wipes the
                // destination and pins Performance at 1.
                if (!Distracted && !IsTargeted)
                {
                    if (WillPower > 0)
                        Work();
                }
                else
                {
                    SpriteHandler.ClearDestinationData();
                    Performance = 1f;
                }
            }
        }
        else
        {
            // Fury drops everything in hand: Cargo, ResourceAmmount and ProcessedAmmount go to
            // zero with nothing returned to storage, and reservation and X3 mode end.
            if (!Distracted)
            {
                SpriteHandler.ClearDestinationData();
                Task = Tasks.Wander;
                SpriteHandler.WanderingAI.enabled = true;
                Performance = 1.5f;
                ClearReservation();

                Cargo = CargoTypes.None;
                ResourceAmmount = 0;
                ProcessedAmmount = 0;
                UnitStatusManager.SetAndShowStatusImage(this, StatusImages.Fury);
            }
            else if (Distracted)
            {
                Task = Tasks.Work;
                SpriteHandler.WanderingAI.enabled = false;
                Performance = 1f;
            }
        }
    }

    /// <summary>
    /// Drains WillPowerStarvation once per call unless the stimulant countdown or the global
    /// OnStimulants flag holds it, then sets Stars to willpower divided by WillPowerFraction
    /// rounded up: with fraction 12, 25 gives 2 remainder 1, so 3 stars, while 24 gives 2. Passing
    /// false skips the drain but still counts the stimulant down and refreshes Stars. Below
    /// WillPowerStarvation nothing changes, Stars included.
    /// </summary>
    public void UpdateMentalState(bool starve)
    {
        if (WillPower >= WillPowerStarvation)
        {
            if (StimulantTimeLeft > 0)
            {
                StimulantTimeLeft--;
            }
            else if (starve && !GameLoop.Instance.OnStimulants)
            {
                WillPower -= WillPowerStarvation;
            }

            Stars = WillPower / WillPowerFraction;
            if (WillPower % WillPowerFraction > 0)
            {
                Stars++;
            }
        }
    }

    /// <summary>
    /// Moves willpower by whole WillPowerFraction steps, byStars times; a step that would pass
    /// MaxWillPower or go below 0 is skipped, not clamped. With fraction 12 and max 60, raising 55
    /// by one star leaves 55, lowering 5 leaves 5. Stars is refreshed only by the next
    /// UpdateMentalState.
    /// </summary>
    public void RaiseWillPower(bool positive, int byStars)
    {
        int starsToHandle = byStars;

        while (starsToHandle-- > 0)
        {
            if (positive)
            {
                if (WillPower + WillPowerFraction <= MaxWillPower)
                    WillPower += WillPowerFraction;
            }
            else
            {
                if (WillPower - WillPowerFraction >= 0)
                    WillPower -= WillPowerFraction;
            }
        }
    }

    /// <summary>
    /// The first call only switches Task to Work, so processing starts on the next call. After that
    /// each call sends full output to delivery, then runs the input path when ResourceCargo is set
    /// and the producer path otherwise.
    /// </summary>
    public virtual void Work()
    {
        if (Task != Tasks.Work)
        {
            Task = Tasks.Work;
        }
        else if (Task == Tasks.Work)
        {
            // Producers clamp output to CanCarry so this equality is reached; DeliverCargo is
            // called each pass until unloadCargo resets the amount.
            if (ProcessedAmmount == CanCarry)
            {
                DeliverCargo(ProductCargo);
            }

            if (ResourceCargo != CargoTypes.None)
            {
                // With no input in hand, a storage fetch is started or continued.
                if (ResourceAmmount == 0)
                    GetResource(ResourceCargo);

                // A full load not yet at the Workplace is walked there; every other case processes
                // this call.
                if (!SpriteHandler.CurrentlyAt(Workplace) && ResourceAmmount == CanCarry)
                    SpriteHandler.SetDestination(Workplace);
                else
                {
                    if (SpriteHandler.CurrentlyAt(Workplace))
                    {
                        Cargo = CargoTypes.None;
                        UnitStatusManager.SetAndShowStatusImage(this, StatusImages.ProcessCargo);
                    }
                    // Truncated: with the default balance a Fisher's CanHandle of 10 at
                    // Performance 0.6 gives 6 per pass.
                    int ammountToProcess = (int)(CanHandle * Performance);
                    int loopCount = 1;
                    // X3 setup at the Workplace: CanCarry becomes three times the Balance value
                    // and three passes run; the first time in a cycle also shows the animation and
                    // triples existing output, e.g. 60 becomes 180.
                    if (PerformanceX3 && SpriteHandler.CurrentlyAt(Workplace))
                    {
                        CanCarry = GameLoop.Instance.Balance.CanCarry * 3;
                        loopCount = 3;

                        if (!PerformanceX3AnimationShown)
                        {
                            GameLoop.Instance.PXController.ShowAnimation();
                            PerformanceX3AnimationShown = true;
                            if(ProcessedAmmount > 0)
                            {
                                ProcessedAmmount *= 3;
                            }
                        }
                    }
                    // Passes count down so i == 0 is the last, and input is taken only then,
                    // giving three times the output for one pass of input: at 10 per pass, output
                    // +30, input -10. With input short, every pass adds all remaining input and
                    // the last zeroes it.
                    for (int i = loopCount - 1; i >= 0; i--)
                    {
                        if (ResourceAmmount >= ammountToProcess)
                        {
                            if (i == 0)
                            {
                                ResourceAmmount -= ammountToProcess;
                            }
                            ProcessedAmmount += ammountToProcess;
                        }
                        else
                        {
                            ProcessedAmmount += ResourceAmmount;
                            if (i == 0)
                            {
                                ResourceAmmount = 0;
                            }
                        }
                                                
                    }                    
                }
            }
            else
            {
                // Producers need no input: output grows each call until it reaches CanCarry.
                if (ProcessedAmmount < CanCarry)
                {
                    if (!SpriteHandler.CurrentlyAt(Workplace))
                        SpriteHandler.SetDestination(Workplace);
                    else
                    {
                        if (SpriteHandler.CurrentlyAt(Workplace))
                        {
                            Cargo = CargoTypes.None;
                            UnitStatusManager.SetAndShowStatusImage(this, StatusImages.ProcessCargo);
                        }
                        int ammountToProcess = (int)(CanHandle * Performance);
                        int loopCount = 1;
                        if (PerformanceX3 && SpriteHandler.CurrentlyAt(Workplace))
                        {
                            CanCarry = GameLoop.Instance.Balance.CanCarry * 3;
                            loopCount = 3;

                            if (!PerformanceX3AnimationShown)
                            {
                                GameLoop.Instance.PXController.ShowAnimation();
                                PerformanceX3AnimationShown = true;
                                if(ProcessedAmmount > 0)
                                {
                                    ProcessedAmmount *= 3;
                                }
                            }
                        }
                        for (int i = loopCount - 1; i >= 0; i--)
                        {
                            // The clamp keeps the equality check in Work() reachable: at 294 of
                            // 300 with 7 per pass, the result is 300.
                            if (ProcessedAmmount + ammountToProcess <= CanCarry)
                                ProcessedAmmount += ammountToProcess;
                            else
                                ProcessedAmmount = CanCarry;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only on exactly a full load: adds CanCarry of the carried type to storage without
    /// comparing against the Max values, and unlisted types add nothing. Then it frees the
    /// reservation, ends X3 mode, restores CanCarry and shows the walking status.
    /// </summary>
    void unloadCargo()
    {
        if (ProcessedAmmount == CanCarry)
        {
            ProcessedAmmount -= CanCarry;

            switch (Cargo)
            {
                case CargoTypes.Cash:
                    GameLoop.Instance.Storage.Cash += CanCarry;
                    break;
                case CargoTypes.Fish:
                    GameLoop.Instance.Storage.Fish += CanCarry;
                    break;
                case CargoTypes.Food:
                    GameLoop.Instance.Storage.Food += CanCarry;
                    break;
                case CargoTypes.Ice:
                    GameLoop.Instance.Storage.Ice += CanCarry;
                    break;
                case CargoTypes.IceCubes:
                    GameLoop.Instance.Storage.IceCubes += CanCarry;
                    break;
                case CargoTypes.Meteorites:
                    GameLoop.Instance.Storage.Meteorites += CanCarry;
                    break;
            }
            IsReserved = false;
            Cargo = CargoTypes.None;

            if (PerformanceX3 && PerformanceX3AnimationShown)
            {
                PerformanceX3 = false;
                PerformanceX3AnimationShown = false;
                CanCarry = GameLoop.Instance.Balance.CanCarry;
            }
            UnitStatusManager.SetAndShowStatusImage(this, StatusImages.Walk);
        }
    }

    /// <summary>
    /// Takes CanCarry of the given type out of storage; GetResource checks the stock just before,
    /// so this path never drives it below 0. Unlisted types change nothing.
    /// </summary>
    void loadCargo(CargoTypes cargoToGet)
    {
        switch (cargoToGet)
        {
            case CargoTypes.Cash:
                GameLoop.Instance.Storage.Cash -= CanCarry;
                break;
            case CargoTypes.Fish:
                GameLoop.Instance.Storage.Fish -= CanCarry;
                break;
            case CargoTypes.Food:
                GameLoop.Instance.Storage.Food -= CanCarry;
                break;
            case CargoTypes.Ice:
                GameLoop.Instance.Storage.Ice -= CanCarry;
                break;
            case CargoTypes.IceCubes:
                GameLoop.Instance.Storage.IceCubes -= CanCarry;
                break;
            case CargoTypes.Meteorites:
                GameLoop.Instance.Storage.Meteorites -= CanCarry;
                break;
        }

        UnitStatusManager.SetAndShowStatusImage(this, StatusImages.CarryCargo);
    }

    /// <summary>
    /// Called on every Work() pass while output is full. The first call sets Cargo, shows carrying
    /// and heads for storage, marking the trip with IsReserved; later calls unload once the unit
    /// stands at an accessible storage. While storage is closed the unit stands, showing WTF if it
    /// is already there.
    /// </summary>
    public void DeliverCargo(CargoTypes cargo) // to whom?
    {
        if (!IsReserved && SiteCanRecieveCargo(cargo))
        {
            Cargo = cargo;
            UnitStatusManager.SetAndShowStatusImage(this, StatusImages.CarryCargo);
            SpriteHandler.SetDestination(LogicalDestinations.Storage);
            IsReserved = true;
        }

        if (IsReserved && SpriteHandler.CurrentlyAt(LogicalDestinations.Storage) && GameLoop.Instance.Storage.CanBeAccessed)
        {
            unloadCargo();
        }
        else if (!GameLoop.Instance.Storage.CanBeAccessed)
        {
            SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Stand, false);
            if (SpriteHandler.CurrentlyAt(LogicalDestinations.Storage))
            {
                UnitStatusManager.SetAndShowStatusImage(this, StatusImages.WTF);
            }
        }
    }

    /// <summary>
    /// Steers to storage on every call. Reserving only records that at least CanCarry (tripled in
    /// X3 mode) was in stock; the stock is taken on arrival after a recheck, so another unit may
    /// take it first. If the recheck fails, the flag stays set and loading is retried on later
    /// calls.
    /// </summary>
    public void GetResource(CargoTypes cargo) // from where?
    {
        SpriteHandler.SetDestination(LogicalDestinations.Storage);
        if (!IsReserved)
        {
            if (StoragteCanGiveCargo(cargo))
            {
                IsReserved = true;
                GetTargetedCargoAmmountEx(targetedCargoAmmountExFrom, cargo);
            }
            else if (SpriteHandler.CurrentlyAt(LogicalDestinations.Storage))
            {
                if (GameLoop.Instance.Storage.CanBeAccessed)
                    UnitStatusManager.SetAndShowStatusImage(this, StatusImages.NoCargo);
                else
                    UnitStatusManager.SetAndShowStatusImage(this, StatusImages.WTF);
            }
        }

        if (IsReserved && SpriteHandler.CurrentlyAt(LogicalDestinations.Storage) && StoragteCanGiveCargo(cargo) && GameLoop.Instance.Storage.CanBeAccessed)
        {
            loadCargo(cargo);
            Cargo = cargo;
            ResourceAmmount = CanCarry;
            IsReserved = false;
        }
        else if (!GameLoop.Instance.Storage.CanBeAccessed)
        {
            SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Stand, false);
        }
    }

    /// <summary>
    /// Ends any storage trip and X3 mode and restores the normal load size; AI() calls it when fury
    /// starts.
    /// </summary>
    public void ClearReservation()
    {
        IsReserved = false;
        PerformanceX3 = false;
        PerformanceX3AnimationShown = false;
        CanCarry = GameLoop.Instance.Balance.CanCarry;
    }

    /// <summary>
    /// Always true, so a delivery trip starts as soon as output is full.
    /// </summary>
    public bool SiteCanRecieveCargo(CargoTypes cargo)
    {
        return true;
    }

    /// <summary>
    /// Refreshes the shared scratch buffer and compares current stock with CanCarry.
    /// </summary>
    public bool StoragteCanGiveCargo(CargoTypes cargo)
    {
        GetTargetedCargoAmmountEx(targetedCargoAmmountExFrom, cargo);
        return targetedCargoAmmountExFrom[0] >= CanCarry;
    }

    /// <summary>
    /// Fills a caller array of at least two elements with [0] stock and [1] capacity; unlisted
    /// types give 0 and 0.
    /// </summary>
    public static void GetTargetedCargoAmmountEx(int[] targetedCargoAmmount, CargoTypes cargoToGet)
    {
        switch (cargoToGet)
        {
            case CargoTypes.Cash:
                targetedCargoAmmount[0] = GameLoop.Instance.Storage.Cash;
                targetedCargoAmmount[1] = GameLoop.Instance.Storage.MaxCash;
                break;
            case CargoTypes.Fish:
                targetedCargoAmmount[0] = GameLoop.Instance.Storage.Fish;
                targetedCargoAmmount[1] = GameLoop.Instance.Storage.MaxFish;
                break;
            case CargoTypes.Food:
                targetedCargoAmmount[0] = GameLoop.Instance.Storage.Food;
                targetedCargoAmmount[1] = GameLoop.Instance.Storage.MaxFood;
                break;
            case CargoTypes.Ice:
                targetedCargoAmmount[0] = GameLoop.Instance.Storage.Ice;
                targetedCargoAmmount[1] = GameLoop.Instance.Storage.MaxIce;
                break;
            case CargoTypes.IceCubes:
                targetedCargoAmmount[0] = GameLoop.Instance.Storage.IceCubes;
                targetedCargoAmmount[1] = GameLoop.Instance.Storage.MaxIceCubes;
                break;
            case CargoTypes.Meteorites:
                targetedCargoAmmount[0] = GameLoop.Instance.Storage.Meteorites;
                targetedCargoAmmount[1] = GameLoop.Instance.Storage.MaxMeteorites;
                break;
            default:
                targetedCargoAmmount[0] = 0;
                targetedCargoAmmount[1] = 0;
                break;
        }
    }

    /// <summary>
    /// Maps a logical destination to its site object; None and any unlisted value fall back to
    /// Storage.
    /// </summary>
    public static Site GetTargetSite(LogicalDestinations currentTarget)
    {
        switch (currentTarget)
        {
            case LogicalDestinations.Storage:
                return GameLoop.Instance.Storage;
            case LogicalDestinations.CookShop:
                return GameLoop.Instance.CookShop;
            case LogicalDestinations.IceWorkshop:
                return GameLoop.Instance.IceWorshop;
            case LogicalDestinations.FishersCabin:
                return GameLoop.Instance.FishersCabin;
            case LogicalDestinations.IceDealersCabin:
                return GameLoop.Instance.IceDealersCabin;
            case LogicalDestinations.MeteoriteCatchersCabin:
                return GameLoop.Instance.MeteoriteCatchersCabin;
            case LogicalDestinations.VendorsCabin:
                return GameLoop.Instance.VendorsCabin;
            case LogicalDestinations.Castle:
                return GameLoop.Instance.Castle;
            case LogicalDestinations.None:
                return GameLoop.Instance.Storage;
            default:
                return GameLoop.Instance.Storage;
        }
    }
}
