// Stand-in for the Simple Waypoint System namespace (SWS): src only imports it; nothing from it is used.
namespace SWS
{
    // Only makes `using SWS;` compile.
    public static class SwsPlaceholder { }
}
