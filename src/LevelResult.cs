/// <summary>
/// A result to end the level with at once, for testing (GameLoop.EndNowWith). None turns it off.
/// </summary>
public enum LevelResult
{
    None,
    Fail,
    Bronze,
    Silver,
    Gold
}
