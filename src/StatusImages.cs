/// <summary>
/// The status icon shown above a unit (UnitStatusManager).
/// </summary>
public enum StatusImages
{
    Walk,
    Sleep,
    Fury,
    Horny,
    WTF,
    CarryCargo,
    NoCargo,
    ProcessCargo
}
