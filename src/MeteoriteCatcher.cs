/// <summary>
/// Catches meteorites from nothing at its cabin; vendors sell them.
/// </summary>
public class MeteoriteCatcher : Employee
{
    public MeteoriteCatcher(SpriteHandler spriteHandler)
    {
        SpriteHandler = spriteHandler;
        CanHandle = GameLoop.Instance.Balance.MeteoritesProduction * GameLoop.Instance.Balance.MeteoritesFactor;
        Workplace = LogicalDestinations.MeteoriteCatchersCabin;
        ProductCargo = CargoTypes.Meteorites;
    }
}
