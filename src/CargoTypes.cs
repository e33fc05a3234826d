/// <summary>
/// What a unit carries. None (0) means empty hands; the six resources are 1..6, the range that
/// random quests and boxes draw from.
/// </summary>
public enum CargoTypes
{
    None,
    Ice,
    IceCubes,
    Fish,
    Food,
    Meteorites,
    Cash
}
