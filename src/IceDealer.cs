/*
 * Sets up an employee in the ice dealers' cabin that produces ice with no resource cargo and
 * handles IceProduction times IceFactor.
 */
using UnityEngine;

public class IceDealer : Employee {
    public IceDealer(SpriteHandler spriteHandler) {
        SpriteHandler = spriteHandler;

        CanHandle = GameLoop.Instance.Balance.IceProduction * GameLoop.Instance.Balance.IceFactor;

        Workplace = LogicalDestinations.IceDealersCabin;
        ProductCargo = CargoTypes.Ice;
    }
}
