/*
 * Drives a builder employee each tick: it fetches ice cubes, walks to the castle and adds its work
 * to the castle's Prebuilt count until Prebuilt reaches Capacity. Once the castle is full it
 * switches to a wait task, drops its cargo and reservation, and stands at the storage. Base work
 * per tick is balance construction speed times factor, scaled by Performance and applied three
 * times while PerformanceX3 is active.
 */
using UnityEngine;

public class Builder : Employee
{
    public Builder(SpriteHandler spriteHandler)
    {
        this.SpriteHandler = spriteHandler;
        CanHandle = GameLoop.Instance.Balance.ConstructionSpeed * GameLoop.Instance.Balance.ConstructionFactor;
        Workplace = LogicalDestinations.Castle;
        ResourceCargo = CargoTypes.IceCubes;
        ProductCargo = CargoTypes.IceCubes;

        // The radius is saved so it can be restored whenever the builder leaves a spot where the
        // radius was zeroed.
        originalRadius = this.SpriteHandler.NavMeshAgent.radius;
    }

    private float originalRadius;

    //-----------------------------------------------------------------------------------------

    public override void Work()
    {
        // Full castle: the first tick in this branch switches to waiting, and later ticks either
        // walk back to storage or stand there with the no-cargo status.
        if (GameLoop.Instance.Castle.Capacity <= GameLoop.Instance.Castle.Prebuilt)
        {
            if (Task != Tasks.Wait)
            {
                Task = Tasks.Wait;
                ClearReservation();
                Cargo = CargoTypes.None;
                SpriteHandler.SetDestination(LogicalDestinations.Storage);

                UnitStatusManager.DetermineSetAndShowStatusImage(this);

                this.SpriteHandler.NavMeshAgent.radius = originalRadius;
            }
            else
                if (Task == Tasks.Wait)
            {
                if (!SpriteHandler.CurrentlyAt(LogicalDestinations.Storage))
                {
                    this.SpriteHandler.NavMeshAgent.radius = originalRadius;
                    SpriteHandler.SetDestination(LogicalDestinations.Storage);
                    SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Walk, false);

                    UnitStatusManager.SetAndShowStatusImage(this, StatusImages.Walk);
                }
                else if (SpriteHandler.CurrentlyAt(LogicalDestinations.Storage))
                {
                    // While the builder stands at a spot its agent radius is zeroed so other
                    // agents can pass close by; the radius is restored before it walks again.
                    if (this.SpriteHandler.NavMeshAgent.radius > 0.1f)
                        this.SpriteHandler.NavMeshAgent.radius = 0.0f;

                    if (SpriteHandler.UnitObj.transform.position.x < 3)
                        WorksFacingRight = true;
                    else
                        WorksFacingRight = false;
                    SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Stand, false);

                    UnitStatusManager.SetAndShowStatusImage(this, StatusImages.NoCargo);
                }
            }
        }
        else
        {
            if (!Stuck && !IsTargeted)
            {
                if (Task != Tasks.Work)
                {
                    SpriteHandler.SetDestination(LogicalDestinations.Storage);
                    Task = Tasks.Work;
                }
                else
                    if (Task == Tasks.Work)
                {
                    if (ResourceAmmount == 0)
                    {
                        // The triple-performance bonus ends once its animation has been shown and
                        // the resource load is used up, so it lasts for the load during which the
                        // animation played.
                        if (PerformanceX3 == true && PerformanceX3AnimationShown == true)
                        {
                            PerformanceX3 = false;
                            PerformanceX3AnimationShown = false;
                        }

                        this.SpriteHandler.NavMeshAgent.radius = originalRadius;

                        UnitStatusManager.DetermineSetAndShowStatusImage(this);

                        // GetResource is called only with an empty load; once the load is
                        // non-zero, later ticks walk to the castle.
                        GetResource(ResourceCargo);
                    }
                    else
                    if (!SpriteHandler.CurrentlyAt(Workplace))
                        SpriteHandler.SetDestination(Workplace);
                    else
                        if (GameLoop.Instance.Castle.Prebuilt < GameLoop.Instance.Castle.Capacity)
                    {
                        if (SpriteHandler.CurrentlyAt(Workplace))
                        {
                            if (this.SpriteHandler.NavMeshAgent.radius > 0.1f)
                                this.SpriteHandler.NavMeshAgent.radius = 0.0f;

                            if (SpriteHandler.UnitObj.transform.position.x < 3)
                                WorksFacingRight = true;
                            else
                                WorksFacingRight = false;
                            Cargo = CargoTypes.None;

                            UnitStatusManager.SetAndShowStatusImage(this, StatusImages.ProcessCargo);
                        }
                        // Work is truncated to an int, so CanHandle 10 and Performance 1.5 give
                        // 15.
                        int work = (int)(CanHandle * Performance);
                        int cycles = 1;

                        if (PerformanceX3 && SpriteHandler.CurrentlyAt(Workplace))
                        {
                            cycles = 3;

                            if (PerformanceX3AnimationShown == false)
                            {
                                GameLoop.Instance.PXController.ShowAnimation();
                                PerformanceX3AnimationShown = true;
                            }

                        }

                        // Each pass adds to Prebuilt, but only the last pass (i == 0) reduces the
                        // load, so triple performance builds three times per resource spent.
                        // Example: work 15 and load 20 give Prebuilt +45 and load 5; on the next
                        // tick load 5 < 15, so Prebuilt +15 and load 0.
                        for (int i = cycles - 1; i >= 0; i--)
                        {
                            if (ResourceAmmount >= work)
                            {
                                if (i == 0)
                                    ResourceAmmount -= work;
                                GameLoop.Instance.Castle.Prebuilt += work;
                            }
                            else
                            {
                                GameLoop.Instance.Castle.Prebuilt += ResourceAmmount;
                                if (i == 0)
                                    ResourceAmmount = 0;
                            }
                        }
                    }
                }
            }
        }
    }
}
