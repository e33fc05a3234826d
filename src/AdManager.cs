using AppodealAds.Unity.Api;
using UnityEngine;

/// <summary>
/// Shows ads through the ad SDK. Lives in the map scene and is kept across scene loads; any later
/// copy destroys itself.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager Instance { get; private set; }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void ShowInterstitial()
    {
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
            Appodeal.show(Appodeal.INTERSTITIAL);
    }

    /// <summary>
    /// A shown video counts as watched: on the map (build index 1) it opens the cookie reward
    /// dialog, in a level it grants GameLoop's extra time. With no video nothing is granted. Either
    /// way the time scale that the caller froze is restored.
    /// </summary>
    public void ShowRewarded(int sceneBuildIndex)
    {
        bool shown = Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && Appodeal.show(Appodeal.REWARDED_VIDEO);

        if (sceneBuildIndex == 1)
        {
            if (shown)
                ShowAdsDialogsTranslate.Instance.ShowRewardDialog = true;
            Time.timeScale = 1f;
        }
        else
        {
            if (shown)
            {
                GameLoop.Instance.RewardedVideoShown = true;
                GameLoop.Instance.RewardedSuccess = true;
            }
            Time.timeScale = GameLoop.Instance.Balance.GameSpeed;
        }
    }
}
