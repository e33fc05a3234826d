namespace LevelSystems
{
    /// <summary>
    /// Empty: it only lets GameLoop's using line stand. The LevelSystem classes are global.
    /// </summary>
    internal static class LevelSystems
    {
    }
}
