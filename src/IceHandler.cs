/*
 * Sets up an employee in the ice workshop that takes ice as its resource, produces ice cubes and
 * handles IceCubesProduction times IceCubesFactor.
 */
using UnityEngine;

public class IceHandler : Employee {
    public IceHandler(SpriteHandler spriteHandler) {
        SpriteHandler = spriteHandler;

        CanHandle = GameLoop.Instance.Balance.IceCubesProduction * GameLoop.Instance.Balance.IceCubesFactor;

        Workplace = LogicalDestinations.IceWorkshop;
        ResourceCargo = CargoTypes.Ice;
        ProductCargo = CargoTypes.IceCubes;
    }
}
