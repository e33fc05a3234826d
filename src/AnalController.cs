/*
 * Sends level analytics: a start event with the current cookie count, then a complete, fail or
 * quit event with cookies spent, game cycles and completion. Start takes a snapshot of cookies and
 * of eight premium action counts from saved progress. LevelEnded and LevelQuit later compare live
 * values against that snapshot through PriceOfSpentPremiumActions. One instance is kept in the
 * static Instance, and later copies destroy their GameObject in Awake. Start must run before
 * either end call, or the snapshot fields stay at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class AnalController : MonoBehaviour
{

    public static AnalController Instance { get; private set; }
    public int initialCookies = 0;

    private string lvlName;

    /// <summary>
    /// Premium action counts at level start; each is later reduced by the matching current count to
    /// get how many were used.
    /// </summary>
    private int initThunderCount = 0, initHypnosisCount = 0, initVampirismCount = 0, initStimulantsCount = 0, initRewardCount = 0, initPerformance3xCount = 0, initBusinessTripCount = 0, initKickCount = 0;


    private void Awake()
    {
        // The first instance to wake is kept; a second copy removes its whole GameObject, not just
        // this component.
        if (AnalController.Instance == null)
        {
            AnalController.Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }


    // Use this for initialization
    void Start()
    {
        if (GameProgress.Instance.Data == null)
        {
            GameProgress.Instance.Load();
        }
        // Checked again because Load may still leave Data null; in that case nothing is sent and
        // the snapshot keeps its defaults.
        if (GameProgress.Instance.Data != null)
        {
            Dictionary<string, object> customEvent = new Dictionary<string, object>();
            
            // Cookie count at level start; both end events subtract the current count from it.
            initialCookies = GameProgress.Instance.Data.Cookies;
            customEvent.Add("cookies", initialCookies);

            lvlName = SceneManager.GetActiveScene().name;

            AnalyticsEvent.LevelStart(lvlName, customEvent);

            initThunderCount = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Thunder);
            initHypnosisCount = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Hypnosis);
            initVampirismCount = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Vampirism);
            initStimulantsCount = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Stimulants);
            initRewardCount = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Reward);
            initPerformance3xCount = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.PerformanceX3);
            initBusinessTripCount = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.BusinessTrip);
            initKickCount = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Kick);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void LevelEnded()
    {
        if (GameProgress.Instance.Data != null)
        {
            Dictionary<string, object> customEvent = new Dictionary<string, object>();
            
            // Example: 100 cookies at start, 70 now, and two Thunder used at price 15 give 30 + 30
            // = 60. Cookies gained during the level lower the result and can make it negative.
            int cookiesSpent = initialCookies - GameProgress.Instance.Data.Cookies + PriceOfSpentPremiumActions();
            customEvent.Add("cookies_spent", cookiesSpent);
            
            // time_spent is the game cycle count and stars is the completion value, both read from
            // GameLoop at call time.
            customEvent.Add("time_spent", GameLoop.Instance.GameCycles);
            customEvent.Add("stars", GameLoop.Instance.Completion);

            lvlName = SceneManager.GetActiveScene().name;

            // Any completion above zero counts as a win; zero or less reports a failure with the
            // same payload.
            if (GameLoop.Instance.Completion > 0)
                AnalyticsEvent.LevelComplete(lvlName, customEvent);
            else
                AnalyticsEvent.LevelFail(lvlName, customEvent);
        }
    }

    /// <summary>
    /// Sums used count times price for each premium action. A count that rose during the level
    /// gives a negative term.
    /// </summary>
    int PriceOfSpentPremiumActions()
    {
        int spentCookies = (initThunderCount - GameLoop.Instance.ActionsUIController.EffectsController.ThunderQuantityInt) * GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Thunder);
        spentCookies += (initHypnosisCount - GameLoop.Instance.ActionsUIController.EffectsController.HypnosysQuantityInt) * GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Hypnosis);
        spentCookies += (initVampirismCount - GameLoop.Instance.ActionsUIController.EffectsController.VampirismQuantityInt) * GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Vampirism);
        spentCookies += (initStimulantsCount - GameLoop.Instance.ActionsUIController.EffectsController.StimulantsQuantityInt) * GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Stimulants);
        spentCookies += (initRewardCount - GameLoop.Instance.ActionsUIController.EffectsController.RewardQuantityInt) * GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Reward);
        spentCookies += (initKickCount - GameLoop.Instance.ActionsUIController.EffectsController.KickQuantityInt) * GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Kick);
        spentCookies += (initPerformance3xCount - GameLoop.Instance.ActionsUIController.EffectsController.PerformanceX3QuantityInt) * GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.PerformanceX3);
        // The business trip count is read from saved progress, whereas the other seven counts come
        // from the effects controller.
        spentCookies += (initBusinessTripCount - GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.BusinessTrip)) * GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.BusinessTrip);
        return spentCookies;
    }

    public void LevelQuit()
    {
        if (GameProgress.Instance.Data != null)
        {
            Dictionary<string, object> customEvent = new Dictionary<string, object>();
            
            // Same payload as LevelEnded, but always sent as a quit event whatever the completion.
            int cookiesSpent = initialCookies - GameProgress.Instance.Data.Cookies + PriceOfSpentPremiumActions();
            customEvent.Add("cookies_spent", cookiesSpent);

            customEvent.Add("time_spent", GameLoop.Instance.GameCycles);
            customEvent.Add("stars", GameLoop.Instance.Completion);

            lvlName = SceneManager.GetActiveScene().name;
            AnalyticsEvent.LevelQuit(lvlName, customEvent);
        }

    }
}
