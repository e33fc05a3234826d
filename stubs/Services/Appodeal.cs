// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api): an ad SDK that never has an ad loaded.
namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        public static bool isLoaded(int adTypes) { return false; }
        public static bool show(int adTypes) { return false; }
    }
}
