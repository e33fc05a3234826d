/// <summary>
/// A unit's current task. New units start at 0 (Wander) until their first Work() call, so None
/// is not 0: GameLoop deletes a unit whose task is None.
/// </summary>
public enum Tasks
{
    Wander,
    Work,
    Wait,
    Leave,
    None
}
