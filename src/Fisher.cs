/*
 * Worker with no input cargo that makes Fish at the FishersCabin, FishProduction × FishFactor per
 * pass at full performance.
 */
using UnityEngine;

public class Fisher : Employee
{
    public Fisher(SpriteHandler spriteHandler)
    {
        this.SpriteHandler = spriteHandler;

        CanHandle = GameLoop.Instance.Balance.FishProduction * GameLoop.Instance.Balance.FishFactor;
        Workplace = LogicalDestinations.FishersCabin;

        WorksFacingRight = true;
        ProductCargo = CargoTypes.Fish;
    }
}
