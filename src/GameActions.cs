/// <summary>
/// Actions scheduled by game cycle (GameActionsManager). None marks an empty cell in a saved
/// schedule.
/// </summary>
public enum GameActions
{
    None,
    GetCandy,
    MakeCoffee,
    EnableKiss,
    EnableKick,
    SoberUp,
    GiveDiscount,
    FocusOnTeacher
}
