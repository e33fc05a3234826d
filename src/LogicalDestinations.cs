/// <summary>
/// The sites a unit can be sent to; each maps to a GameLoop site (Employee.GetTargetSite).
/// </summary>
public enum LogicalDestinations
{
    None,
    Storage,
    Castle,
    CookShop,
    IceWorkshop,
    FishersCabin,
    IceDealersCabin,
    MeteoriteCatchersCabin,
    VendorsCabin
}
