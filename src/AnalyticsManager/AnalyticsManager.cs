namespace AnalyticsManager
{
    /// <summary>
    /// Empty: it only lets GameLoop's using line stand. Analytics live in AnalController.
    /// </summary>
    internal static class AnalyticsManager
    {
    }
}
