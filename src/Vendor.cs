/// <summary>
/// Vendor, turns meteorites into cash.
/// </summary>
public class Vendor : Employee
{
	/// <summary>
	/// Hourly capacity is cash production scaled by CashFactor.
	/// </summary>
	public Vendor(SpriteHandler spriteHandler)
	{
		//Required fields
		this.SpriteHandler = spriteHandler;
		this.CanHandle = GameLoop.Instance.Balance.CashProduction * GameLoop.Instance.Balance.CashFactor;
		this.Workplace = LogicalDestinations.VendorsCabin;
		this.ResourceCargo = CargoTypes.Meteorites;
		this.ProductCargo = CargoTypes.Cash;
	}
}
