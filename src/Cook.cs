/*
 * Sets up a cook that works at the cook shop, taking fish as its resource and producing food.
 */
using UnityEngine;

public class Cook : Employee
{
    public Cook(SpriteHandler spriteHandler)
    {
        this.SpriteHandler = spriteHandler;
        CanHandle = GameLoop.Instance.Balance.FoodProduction * GameLoop.Instance.Balance.FoodFactor;
        Workplace = LogicalDestinations.CookShop;
        ResourceCargo = CargoTypes.Fish;
        ProductCargo = CargoTypes.Food;
    }
}
