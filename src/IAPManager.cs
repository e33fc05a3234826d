/*
 * Runs the in-game shop: it sets up Unity IAP for real-money cookie packs, a no-ads unlock and a
 * subscription, and it spends the cookie balance in GameProgress.Instance.Data on premium actions.
 * Start caches every Animator, reads prices, writes the price labels, translates the static texts,
 * starts a once-per-second UpdateUI refresh, and initializes purchasing only while the static
 * store controller is still null. Store purchases go out through BuyProductID and come back
 * through the IStoreListener callbacks, mainly ProcessPurchase, which credits cookies or sets the
 * PlayerPrefs "NoAds" flag, saves and redraws. Cookie-spending Buy methods check the balance,
 * deduct the price, add action amounts, then save and redraw. Exit hands the changed balance back
 * to GameLoop when the shop sits on top of another scene, otherwise it loads the map scene.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Store product IDs for consumable cookie packs. ProcessPurchase matches them with an ordinal,
    /// case-sensitive comparison, so they must equal the IDs set up on the store exactly. The
    /// number in each name is the amount credited: 100, 250 and 500 cookies.
    /// </summary>
    public static string kProductIDcookies100 = "com.example.penguinkingdom.cookies100";
    public static string kProductIDcookies250 = "com.example.penguinkingdom.cookies250";
    public static string kProductIDcookies500 = "com.example.penguinkingdom.cookies500";

    //второй баланс
    public static string kProductIDcookies200 = "com.example.penguinkingdom.cookies200";
    /// <summary>
    /// The second set of packs credits 200, 400 and 600 cookies; the 600 pack also sets and saves
    /// the NoAds flag in ProcessPurchase.
    /// </summary>
    public static string kProductIDcookies400 = "com.example.penguinkingdom.cookies400";
    public static string kProductIDcookies600 = "com.example.penguinkingdom.cookies600";

    /// <summary>
    /// Registered as NonConsumable in InitializePurchasing; when it is bought, ProcessPurchase sets
    /// PlayerPrefs "NoAds" to 1, and UpdateUI then hides the Page_00_NoAds object.
    /// </summary>
    public static string kProductIDNoAds = "com.example.penguinkingdom.noads";

    // General product identifiers for the consumable, non-consumable, and subscription products.
    // Use these handles in the code to reference which product to purchase. Also use these values 
    // when defining the Product Identifiers on the store. Except, for illustration purposes, the 
    // kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
    // specific mapping to Unity Purchasing's AddProduct, below.
    public static string kProductIDSubscription = "subscription";

    /// <summary>
    /// Store-specific subscription IDs. InitializePurchasing maps them onto the generic
    /// kProductIDSubscription, so purchase code and ProcessPurchase only ever compare against the
    /// generic ID.
    /// </summary>
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";



    

    /// <summary>
    /// Static, so the store connection outlives this component when the shop scene is unloaded and
    /// loaded again. Start calls InitializePurchasing only while this is null, and IsInitialized
    /// requires both this and the extension provider to be set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.


    MultiLang ML;


    /// <summary>
    /// Label and description texts filled once by TranslateUI. Each one must be assigned in the
    /// Inspector, because TranslateUI writes to all of them without null checks and stops at the
    /// first missing one.
    /// </summary>
    [Header("References for translate")]
    public Text Encycloshop;
    public Text ShopDescriprion;

    public Text cookiesLabel;
    public Text cookiesDescription;

    public Text noAdsLabel;
    public Text noAdsDescription;

    public Text all1Label;
    public Text all1Description;
    public Text all3Label;
    public Text all3Description;
    public Text all5Label;
    public Text all5Description;

    public Text energyDrinkLabel;
    public Text energyDrinkDescription;
    public Text energyDrinkYouHave;

    public Text hypnosisLabel;
    public Text hypnosisDescription;
    public Text hypnosisYouHave;

    public Text kickLabel;
    public Text kickDescription;
    public Text kickYouHave;

    public Text thunderLabel;
    public Text thunderDescription;
    public Text thunderYouHave;

    public Text rewardLabel;
    public Text rewardDescription;
    public Text rewardYouHave;

    public Text vampirismLabel;
    public Text vampirismDescription;
    public Text vampirismYouHave;

    public Text speedLabel;
    public Text speedDescription;
    public Text speedYouHave;

    public Text feedLabel;
    public Text feedDescription;

    public Text yellLabel;
    public Text yellDescription;

    public Text payLabel;
    public Text payDescription;

    public Text candyLabel;
    public Text candyDescription;

    public Text coffeeLabel;
    public Text coffeeDescription;

    public Text kissLabel;
    public Text kissDescription;

    public Text PointTextHypnosis;
    public Text PointTextThunder;

    public Text ItemNameCookies;
    public Text ItemDescriptionCookies;
    public Text BuyNoAdds600;

    public Text x5EnergyDrinkPack;
    public Text ItemDescriptionх5EnergyDrinkPack;

    public Text x3ThunderPack;
    public Text ItemDescriptionThunderx3Pack;

    public Text x3HypnosisPack;
    public Text ItemDescriptionх3HypnosisPack;



    /// <summary>
    /// Count displays rewritten by UpdateUI on every refresh from the values in
    /// GameProgress.Instance.Data.PremiumActions and the cookie balance.
    /// </summary>
    [Header("Other references")]
    public Text cookiesCountText;
    public Text cookiesBonusCountText;
    public Button BuyNoAdsCountButton;
    public Text energyDrinkCountText;
    public Text hypnosisCountText;
    public Text kickCountText;
    public Text thunderCountText;
    public Text rewardCountText;
    public Text buisnessTripCountText;
    public Text vampirismCountText;
    public Text speedCountText;

    /// <summary>
    /// Cookie prices, set in Start. The seven single-action prices come from PremiumActions, and
    /// the bundle prices are fixed there. If game data is null when Start runs, all of them keep
    /// the int default of 0.
    /// </summary>
    int all1Price;
    int all3Price;
    int all5Price;
    int energyDrinkPrice;
    int hypnosisPrice;
    int kickPrice;
    int thunderPrice;
    int rewardPrice;
    int vampirismPrice;
    int speedPrice;

    /// <summary>
    /// Pack prices, each fixed at 150 cookies in Start. The energy drink pack gives 5 actions and
    /// the thunder and hypnosis packs give 3.
    /// </summary>
    int energyDrinkPackPrice;
    int hypnosisPackPrice;
    int thunderPackPrice;




    /// <summary>
    /// TextMeshPro price labels. Start appends "&lt;sprite index=0&gt;" to each number, which draws
    /// the first sprite of the label's sprite asset after the price.
    /// </summary>
    public TMP_Text all1PriceText;
    public TMP_Text all3PriceText;
    public TMP_Text all5PriceText;

    public TMP_Text energyDrinkPackPriceText;
    public TMP_Text hypnosisPackPriceText;
    public TMP_Text thunderPackPriceText;



    public TMP_Text energyDrinkPriceText;
    public TMP_Text hypnosisPriceText;
    public TMP_Text kickPriceText;
    public TMP_Text thunderPriceText;
    public TMP_Text rewardPriceText;
    public TMP_Text buisnessTripPriceText;
    public TMP_Text vampirismPriceText;
    public TMP_Text speedPriceText;

    /// <summary>
    /// Labels for the three pack prices. The ...PriceText fields above show single-action and
    /// bundle prices.
    /// </summary>
    public TMP_Text energyDrinkPackText;
    public TMP_Text hypnosisPackText;
    public TMP_Text thunderPackText;



    /// <summary>
    /// Each GameObject/Animator pair backs one Trigger method. Start looks up the Animator once, so
    /// each Trigger call is a single SetTrigger on the cached component.
    /// </summary>
    public GameObject CookEnergyDrinkObj;
    private Animator cookEnergyDrinkAnimator;

    public GameObject CookHypnosisObj;
    private Animator cookHypnosisAnimator;

    public GameObject CookYellObj;
    private Animator cookYellAnimator;

    public GameObject CookThunderObj;
    private Animator cookThunderAnimator;

    public GameObject CookRewardObj;
    private Animator cookRewardAnimator;

    public GameObject CookVampirismObj;
    private Animator cookVampirismAnimator;

    public GameObject CookVampirism2Obj;
    private Animator cookVampirism2Animator;

    public GameObject CookVampirismLapaObj;
    private Animator cookVampirismLapaAnimator;

    public GameObject CookVampirismPointsYell3Obj;
    private Animator cookVampirismPointsYell3Animator;

    public GameObject CookVampirismPoints2Obj;
    private Animator cookVampirismPoints2Animator;

    public GameObject CookKickObj;
    private Animator cookKickAnimator;

    public GameObject CookRewardPointsRed4Obj;
    private Animator cookRewardPointsRed4Animator;

    public GameObject CookRewardPointsBlockObj;
    private Animator cookRewardPointsBlockAnimator;

    public GameObject CookFeedObj;
    private Animator cookFeedAnimator;

    public GameObject CookCandyObj;
    private Animator cookCandyAnimator;

    public GameObject CookCoffeeObj;
    private Animator cookCoffeeAnimator;

    public GameObject CookKissObj;
    private Animator cookKissAnimator;

    public GameObject CookKickPointsObj;
    private Animator cookKickPointsAnimator;

    public GameObject CookFeedPointsObj;
    private Animator cookFeedPointsAnimator;

    public GameObject CookYellPoints2Obj;
    private Animator cookYellPoints2Animator;

    public GameObject CookYellPoints3Obj;
    private Animator cookYellPoints3Animator;

    public GameObject CookCoffeePointsObj;
    private Animator cookCoffeePointsAnimator;

    public GameObject CookKissPointsObj;
    private Animator cookKissPointsAnimator;

    public GameObject CookCandyPointsObj;
    private Animator cookCandyPointsAnimator;

    public GameObject CookPayObj;
    private Animator cookPayAnimator;

    public GameObject CookPayPointsObj;
    private Animator cookPayPointsAnimator;

    public GameObject CookEnergyDrinkPointsObj;
    private Animator cookEnergyDrinkPointsAnimator;

    public GameObject CookEnergyDrinkPoints2Obj;
    private Animator cookEnergyDrinkPoints2Animator;

    public GameObject FoodObj;
    private Animator foodAnimator;

    public GameObject FoodCookObj;
    private Animator foodCookAnimator;

    public GameObject RewardIconObj;
    private Animator rewardIconAnimator;

    public GameObject RewardIconWindowObj;
    private Animator rewardIconWindowAnimator;

    public GameObject KissIconObj;
    private Animator kissIconAnimator;

    public GameObject KissIconWindowObj;
    private Animator kissIconWindowAnimator;

    public GameObject CookingObj;
    private Animator cookingAnimator;

    /// <summary>
    /// The order matters: Animators are cached first, then prices are read, then labels are
    /// written, then the texts are translated, and the refresh loop and store start last. Every
    /// GameObject field listed here must be assigned, or GetComponent is called on null and Start
    /// stops before prices and labels are set.
    /// </summary>
    void Start()
    {
        cookEnergyDrinkAnimator = CookEnergyDrinkObj.GetComponent<Animator>();
        cookHypnosisAnimator = CookHypnosisObj.GetComponent<Animator>();
        cookYellAnimator = CookYellObj.GetComponent<Animator>();
        cookThunderAnimator = CookThunderObj.GetComponent<Animator>();
        cookRewardAnimator = CookRewardObj.GetComponent<Animator>();
        cookRewardPointsRed4Animator = CookRewardPointsRed4Obj.GetComponent<Animator>();
        cookRewardPointsBlockAnimator = CookRewardPointsBlockObj.GetComponent<Animator>();
        cookVampirismAnimator = CookVampirismObj.GetComponent<Animator>();
        cookVampirismPointsYell3Animator = CookVampirismPointsYell3Obj.GetComponent<Animator>();
        cookVampirism2Animator = CookVampirism2Obj.GetComponent<Animator>();
        cookVampirismLapaAnimator = CookVampirismLapaObj.GetComponent<Animator>();
        cookVampirismPoints2Animator = CookVampirismPoints2Obj.GetComponent<Animator>();
        cookKickAnimator = CookKickObj.GetComponent<Animator>();
        cookFeedAnimator = CookFeedObj.GetComponent<Animator>();
        cookCandyAnimator = CookCandyObj.GetComponent<Animator>();
        cookCoffeeAnimator = CookCoffeeObj.GetComponent<Animator>();
        cookKissAnimator = CookKissObj.GetComponent<Animator>();
        cookKickPointsAnimator = CookKickPointsObj.GetComponent<Animator>();
        cookFeedPointsAnimator = CookFeedPointsObj.GetComponent<Animator>();
        cookYellPoints2Animator = CookYellPoints2Obj.GetComponent<Animator>();
        cookYellPoints3Animator = CookYellPoints3Obj.GetComponent<Animator>();
        cookCoffeePointsAnimator = CookCoffeePointsObj.GetComponent<Animator>();
        cookKissPointsAnimator = CookKissPointsObj.GetComponent<Animator>();
        cookCandyPointsAnimator = CookCandyPointsObj.GetComponent<Animator>();
        cookPayAnimator = CookPayObj.GetComponent<Animator>();
        cookPayPointsAnimator = CookPayPointsObj.GetComponent<Animator>();
        cookEnergyDrinkPointsAnimator = CookEnergyDrinkPointsObj.GetComponent<Animator>();
        cookEnergyDrinkPoints2Animator = CookEnergyDrinkPoints2Obj.GetComponent<Animator>();
        foodAnimator = FoodObj.GetComponent<Animator>();
        foodCookAnimator = FoodCookObj.GetComponent<Animator>();
        rewardIconAnimator = RewardIconObj.GetComponent<Animator>();
        rewardIconWindowAnimator = RewardIconWindowObj.GetComponent<Animator>();
        kissIconAnimator = KissIconObj.GetComponent<Animator>();
        kissIconWindowAnimator = KissIconWindowObj.GetComponent<Animator>();
        cookingAnimator = CookingObj.GetComponent<Animator>();

        // Single-action prices are read from PremiumActions only when save data is loaded. The
        // bundle prices are fixed here; for example BuyAll3 costs 300 cookies for 3 of each of the
        // seven actions.
        if (GameProgress.Instance.Data != null)
        {
            energyDrinkPrice = GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Stimulants);
            hypnosisPrice = GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Hypnosis);
            kickPrice = GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Kick);
            thunderPrice = GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Thunder);
            rewardPrice = GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Reward);
            vampirismPrice = GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Vampirism);
            speedPrice = GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.PerformanceX3);
            all1Price = 170;
            all3Price = 300;
            all5Price = 500;
            energyDrinkPackPrice = 150;
            hypnosisPackPrice = 150;
            thunderPackPrice = 150;
        }

        // Written after the data check, so with null data every label shows "0" followed by the
        // sprite.
        all1PriceText.text = all1Price + "<sprite index=0>";
        all3PriceText.text = all3Price + "<sprite index=0>";
        all5PriceText.text = all5Price + "<sprite index=0>";
        energyDrinkPriceText.text = energyDrinkPrice + "<sprite index=0>";
        hypnosisPriceText.text = hypnosisPrice + "<sprite index=0>";
        kickPriceText.text = kickPrice + "<sprite index=0>";
        thunderPriceText.text = thunderPrice + "<sprite index=0>";
        rewardPriceText.text = rewardPrice + "<sprite index=0>";
        vampirismPriceText.text = vampirismPrice + "<sprite index=0>";
        speedPriceText.text = speedPrice + "<sprite index=0>";

        energyDrinkPackText.text = energyDrinkPackPrice + "<sprite index=0>";
        hypnosisPackText.text = hypnosisPackPrice + "<sprite index=0>";
        thunderPackText.text = thunderPackPrice + "<sprite index=0>";

        // Runs before the first UpdateUI, so the static labels are set before any counts appear.
        TranslateUI();

        // InvokeRepeating finds UpdateUI by its string name, runs it at once (delay 0), and then
        // runs it every 1 second while this component is enabled. This keeps counts current after
        // store callbacks. Renaming UpdateUI would stop the refresh without a compile error.
        InvokeRepeating("UpdateUI", 0f, 1f);

        // Because the controller is static, a later visit to the shop reuses the earlier
        // initialization instead of calling UnityPurchasing.Initialize again.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Sets the "ShowTime" trigger. The Animator controller on CookEnergyDrinkObj must define a
    /// trigger parameter with exactly that name, or Unity only logs a warning and nothing plays.
    /// The same holds for every Trigger method below.
    /// </summary>
    public void TriggerCookEnergyDrinkAnimation()
    {
        cookEnergyDrinkAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookHypnosisAnimation()
    {
        cookHypnosisAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookYellAnimation()
    {
        cookYellAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookThunderAnimation()
    {
        cookThunderAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookRewardAnimation()
    {
        cookRewardAnimator.SetTrigger("ShowTime");
    }
    /// <summary>
    /// Drives the Animator cached from CookRewardPointsBlockObj, separate from the reward Animator
    /// above.
    /// </summary>
    public void TriggerCookRewardPointsBlockAnimation()
    {
        cookRewardPointsBlockAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookVampirismAnimation()
    {
        cookVampirismAnimator.SetTrigger("ShowTime");
    }
    public void TriggerCookVampirism2Animation()
    {
        cookVampirism2Animator.SetTrigger("ShowTime");
    }
    public void TriggerCookVampirismLapaAnimation()
    {
        cookVampirismLapaAnimator.SetTrigger("ShowTime");
    }

    /// <summary>
    /// Uses the Animator from CookRewardPointsRed4Obj, although the method name has no Red4 in it.
    /// </summary>
    public void TriggerCookRewardPointsAnimation()
    {
        cookRewardPointsRed4Animator.SetTrigger("ShowTime");
    }

    /// <summary>
    /// Uses the Animator from CookVampirismPointsYell3Obj; the method name is shorter than the
    /// object name.
    /// </summary>
    public void TriggerCookVampirismPointsAnimation()
    {
        cookVampirismPointsYell3Animator.SetTrigger("ShowTime");
    }
    public void TriggerCookVampirismPoints2Animation()
    {
        cookVampirismPoints2Animator.SetTrigger("ShowTime");
    }

    public void TriggerCookKickAnimation()
    {
        cookKickAnimator.SetTrigger("ShowTime");
    }
    public void TriggerCookKickPointsAnimation()
    {
        cookKickPointsAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookFeedAnimation()
    {
        cookFeedAnimator.SetTrigger("ShowTime");
    }
    public void TriggerCookFeedPointsAnimation()
    {
        cookFeedPointsAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookCandyAnimation()
    {
        cookCandyAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookCoffeeAnimation()
    {
        cookCoffeeAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookKissAnimation()
    {
        cookKissAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookKissPointsAnimation()
    {
        cookKissPointsAnimator.SetTrigger("ShowTime");
    }
    public void TriggerCookCandyPointsAnimation()
    {
        cookCandyPointsAnimator.SetTrigger("ShowTime");
    }
    public void TriggerCookCoffeePointsAnimation()
    {
        cookCoffeePointsAnimator.SetTrigger("ShowTime");
    }
    public void TriggerCookYellPoints2Animation()
    {
        cookYellPoints2Animator.SetTrigger("ShowTime");
    }
    public void TriggerCookYellPoints3Animation()
    {
        cookYellPoints3Animator.SetTrigger("ShowTime");
    }

    public void TriggerCookPayAnimation()
    {
        cookPayAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookPayPointsAnimation()
    {
        cookPayPointsAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookEnergyDrinkPointsAnimation()
    {
        cookEnergyDrinkPointsAnimator.SetTrigger("ShowTime");
    }

    public void TriggerCookEnergyDrinkPoints2Animation()
    {
        cookEnergyDrinkPoints2Animator.SetTrigger("ShowTime");
    }

    /// <summary>
    /// Drives FoodObj's Animator; FoodCookObj has its own trigger method below.
    /// </summary>
    public void TriggerFoodAnimation()
    {
        foodAnimator.SetTrigger("ShowTime");
    }

    public void TriggerFoodCookAnimation()
    {
        foodCookAnimator.SetTrigger("ShowTime");
    }

    public void TriggerRewardIconAnimation()
    {
        rewardIconAnimator.SetTrigger("ShowTime");
    }

    public void TriggerRewardIconWindowAnimation()
    {
        rewardIconWindowAnimator.SetTrigger("ShowTime");
    }

    public void TriggerKissIconAnimation()
    {
        kissIconAnimator.SetTrigger("ShowTime");
    }

    public void TriggerKissIconWindowAnimation()
    {
        kissIconWindowAnimator.SetTrigger("ShowTime");
    }

    /// <summary>
    /// Drives CookingObj's Animator with the same "ShowTime" trigger name as all the other Trigger
    /// methods.
    /// </summary>
    public void TriggerCookingAnimation()
    {
        cookingAnimator.SetTrigger("ShowTime");
    }

    /// <summary>
    /// Builds the product catalogue and starts initialization, which runs asynchronously. The
    /// result arrives later through OnInitialized or OnInitializeFailed, and until then
    /// BuyProductID and RestorePurchases only log and return.
    /// </summary>
    public void InitializePurchasing()
    {
        // Prevents a second Initialize call once both static references are already set.
        if (IsInitialized())
        {
            return;
        }

        // StandardPurchasingModule chooses the store implementation for the platform the game is
        // running on.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Consumables can be bought again and again, and each purchase reaches ProcessPurchase to
        // be credited once, when it returns Complete.
        builder.AddProduct(kProductIDcookies100, ProductType.Consumable);
        builder.AddProduct(kProductIDcookies250, ProductType.Consumable);
        builder.AddProduct(kProductIDcookies500, ProductType.Consumable);
        builder.AddProduct(kProductIDcookies200, ProductType.Consumable);
        builder.AddProduct(kProductIDcookies400, ProductType.Consumable);
        builder.AddProduct(kProductIDcookies600, ProductType.Consumable);
        // NonConsumable, so a restore can deliver this product to ProcessPurchase again and set
        // the NoAds flag once more.
        builder.AddProduct(kProductIDNoAds, ProductType.NonConsumable);


        // The subscription keeps a generic ID in code. The IDs collection maps the Apple App Store
        // and Google Play product names back to kProductIDSubscription, so the rest of the class
        // never sees the store-specific names.
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
                { kProductNameAppleSubscription, AppleAppStore.Name },
                { kProductNameGooglePlaySubscription, GooglePlay.Name },
            });

        // Passing this registers the component as the IStoreListener, so all initialization and
        // purchase callbacks come to this instance.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// OnInitialized sets both references together, so in practice either both are set or neither
    /// is.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
        
    /// <summary>
    /// Parameterless wrappers, so UI buttons can start each store purchase without arguments.
    /// </summary>
    public void BuyCookies100()
        {
        BuyProductID(kProductIDcookies100);
    }
    public void BuyCookies250()
    {
        BuyProductID(kProductIDcookies250);
    }
    public void BuyCookies500()
    {
        BuyProductID(kProductIDcookies500);
    }
    public void BuyCookies200()
    {
        BuyProductID(kProductIDcookies200);
    }
    public void BuyCookies400()
    {
        BuyProductID(kProductIDcookies400);
    }
    public void BuyCookies600()
    {
        BuyProductID(kProductIDcookies600);
    }

    public void BuyNoAds()
    {
        BuyProductID(kProductIDNoAds);
    }

    public void BuySubscription()
    {
        BuyProductID(kProductIDSubscription);
    }


    /// <summary>
    /// Only starts a purchase; nothing is credited here. On success the store calls
    /// ProcessPurchase, and on failure it calls OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {

        if (IsInitialized())
        {

            // WithID returns null for an ID that is not in the catalogue built in
            // InitializePurchasing.
            Product product = m_StoreController.products.WithID(productId);


            // Both checks are needed: an ID can be in the catalogue and still be unavailable when
            // the store did not return that product.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // Hands control to the store's purchase UI. The call returns at once, and the
                // outcome comes later through the listener callbacks.
                m_StoreController.InitiatePurchase(product);


            }

            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }

        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Explicit restore is only done on Apple platforms. Restored products arrive through
    /// ProcessPurchase, not through the callback below.
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Applies to iOS and macOS players only; every other platform logs and returns.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {

            Debug.Log("RestorePurchases started ...");


            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();


            // The bool passed to the callback only reports whether the restore request itself
            // succeeded. Each restored product still goes through ProcessPurchase.
            apple.RestoreTransactions((result) => {

                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {

            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    // --- IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {

        // Unity IAP calls this once the catalogue has been fetched. Storing both references here
        // is what makes IsInitialized return true.
        Debug.Log("OnInitialized: PASS");


        // Kept in static fields, so later instances of this component skip initialization in
        // Start.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {

        // Only logs. The controller stays null, so the next time Start runs it calls
        // InitializePurchasing again.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Dispatches on the product ID with an exact ordinal comparison. Each cookie branch adds
        // its pack size to the balance, saves, and redraws the counts.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDcookies100, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            if (GameProgress.Instance.Data != null)
            {
                // Example: a balance of 40 becomes 140, Save persists it, and UpdateUI shows the
                // new count.
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies + 100;
                GameProgress.Instance.Save(false);
                UpdateUI();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDcookies250, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            if (GameProgress.Instance.Data != null)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies + 250;
                GameProgress.Instance.Save(false);
                UpdateUI();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDcookies500, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // The 500 pack also sets the NoAds flag, along with crediting 500 cookies.
            PlayerPrefs.SetInt("NoAds", 1);

            if (GameProgress.Instance.Data != null)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies + 500;
                GameProgress.Instance.Save(false);
                UpdateUI();
            }
        }

        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDcookies200, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            if (GameProgress.Instance.Data != null)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies + 200;
                GameProgress.Instance.Save(false);
                UpdateUI();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDcookies400, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            if (GameProgress.Instance.Data != null)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies + 400;
                GameProgress.Instance.Save(false);
                UpdateUI();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDcookies600, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // Sets the NoAds flag and writes it to disk at once with PlayerPrefs.Save, then
            // credits 600 cookies.
            PlayerPrefs.SetInt("NoAds", 1);
            PlayerPrefs.Save();

            if (GameProgress.Instance.Data != null)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies + 600;
                GameProgress.Instance.Save(false);
                UpdateUI();
            }
        }
        //галочки без рекламы
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNoAds, StringComparison.Ordinal))
        {
            // Writes the flag to disk at once. UpdateUI then hides Page_00_NoAds if that object is
            // still active.
            PlayerPrefs.SetInt("NoAds", 1);
            PlayerPrefs.Save();
            UpdateUI();

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }

        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            // Subscription purchases are only logged; no game state changes.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }

        else
        {
            // Unrecognized IDs are logged, and like every other branch they still return Complete
            // below.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }


        // Complete tells Unity IAP that the purchase has been handled, so it is not delivered to
        // ProcessPurchase again. Every branch reaches this line.
        return PurchaseProcessingResult.Complete;
    }

    private static Action<bool> rg;

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs storeSpecificId, so for the subscription the log shows the Apple or Google name
        // rather than the generic ID.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Called every second through InvokeRepeating from Start, and also right after each purchase.
    /// It redraws counts from GameProgress data and hides the no-ads page once the flag is set.
    /// </summary>
    public void UpdateUI()
    {
        // GetInt returns 0 for a missing key, so the page stays visible until a purchase stores 1.
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            // GameObject.Find only returns active objects. After the first hide, later calls get
            // null and skip SetActive.
            GameObject BtnSalePopupOpen = GameObject.Find("Page_00_NoAds");
            if (BtnSalePopupOpen != null)
            {
                BtnSalePopupOpen.SetActive(false);
            }
        }
        if (GameProgress.Instance.Data != null)
        {
            string cookiesCount = GameProgress.Instance.Data.Cookies.ToString();
            // Runs on every refresh, so this message is logged once per second while the shop is
            // open.
            print("cookiesCountText = " + cookiesCountText);
            cookiesCountText.text = $"{cookiesCount}";

            // Counts are read fresh from PremiumActions each time, so a Buy method's changes show
            // up in the UpdateUI call it makes at its end.
            energyDrinkCountText.text = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Stimulants).ToString();
            int energyDrinkPrice = GameProgress.Instance.Data.PremiumActions.GetActionPrice(GameProgress.PremiumActionsListing.Stimulants);
            hypnosisCountText.text = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Hypnosis).ToString();
            kickCountText.text = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Kick).ToString();
            thunderCountText.text = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Thunder).ToString();
            rewardCountText.text = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Reward).ToString();
            vampirismCountText.text = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Vampirism).ToString();
            speedCountText.text = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.PerformanceX3).ToString();
        }
    }

    public void ResetBuys()
    {
        // Clears the NoAds flag and zeroes the cookie balance, then redraws. Premium action counts
        // are left as they are.
        PlayerPrefs.SetInt("NoAds", 0);
        if (GameProgress.Instance.Data != null)
        {
            GameProgress.Instance.Data.Cookies = 0;
            GameProgress.Instance.Save(false);
        }
        UpdateUI();
    }

    /// <summary>
    /// More than one loaded scene means the shop was opened additively over a game scene, so it
    /// syncs that scene and unloads itself. Otherwise it is the only scene, and the global map is
    /// loaded in its place.
    /// </summary>
    public void Exit()
    {
        if (SceneManager.sceneCount > 1)
        {
            // GameLoop keeps its own cookie count, so the balance changed here is copied back, and
            // the header and the seven effect buttons are redrawn before the shop unloads.
            if (GameProgress.Instance.Data != null && GameLoop.Instance != null)
            {
                // Sets normal game speed before control returns to the game scene.
                Time.timeScale = 1;
                // Sets 5 pixels as the pointer distance before a press counts as a drag.
                UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = 5; //https://forum.unity.com/threads/cannot-click-buttons-on-laptop-after-drag-slider.791671/

                GameLoop.Instance.Cookies = GameProgress.Instance.Data.Cookies;
                GameLoop.Instance.HeaderControllerEx.UpdateStats();
                GameLoop.Instance.ActionsUIController.EffectsController.UpdateEnergyDrinkBtn();
                GameLoop.Instance.ActionsUIController.EffectsController.UpdateRewardBtn();
                GameLoop.Instance.ActionsUIController.EffectsController.UpdateHypnosysBtn();
                GameLoop.Instance.ActionsUIController.EffectsController.UpdateKickBtn();
                GameLoop.Instance.ActionsUIController.EffectsController.UpdatePerformanceX3Btn();
                GameLoop.Instance.ActionsUIController.EffectsController.UpdateThunderBtn();
                GameLoop.Instance.ActionsUIController.EffectsController.UpdateVampirismBtn();
            }
            // Unloads by name, so the shop scene must be named exactly "EncycloShop".
            SceneManager.UnloadSceneAsync("EncycloShop");
        }
        else
        {
            // LoadScene in its default single mode replaces every loaded scene with
            // GlobalMapChoose.
            SceneManager.LoadScene("GlobalMapChoose");
        }
    }

    //покупка всего
    public void BuyAll1()
    {
        // All cookie purchases below follow this pattern: check that data exists, check balance >=
        // price, deduct, add amounts. Example: 200 cookies against a price of 170 leaves 30 and
        // adds 1 to each of Stimulants, Hypnosis, Kick, Thunder, Reward, Vampirism and
        // PerformanceX3.
        if (GameProgress.Instance.Data != null)
        {
            // The comparison uses >=, so an exact balance is enough: 170 against 170 leaves 0.
            if (GameProgress.Instance.Data.Cookies >= all1Price)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - all1Price;

                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Stimulants, 1);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Hypnosis, 1);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Kick, 1);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Thunder, 1);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Reward, 1);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Vampirism, 1);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.PerformanceX3, 1);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        // Save and UpdateUI run on every path, including the branches for a low balance and for
        // missing data.
        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyAll3()
    {
        if (GameProgress.Instance.Data != null)
        {
            // 300 cookies buy 3 of each of the seven actions, 21 in all, against 7 actions for 170
            // in BuyAll1.
            if (GameProgress.Instance.Data.Cookies >= all3Price)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - all3Price;

                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Stimulants, 3);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Hypnosis, 3);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Kick, 3);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Thunder, 3);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Reward, 3);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Vampirism, 3);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.PerformanceX3, 3);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyAll5()
    {
        if (GameProgress.Instance.Data != null)
        {
            // 500 cookies buy 5 of each of the seven actions, 35 in all.
            if (GameProgress.Instance.Data.Cookies >= all5Price)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - all5Price;

                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Stimulants, 5);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Hypnosis, 5);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Kick, 5);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Thunder, 5);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Reward, 5);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Vampirism, 5);
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.PerformanceX3, 5);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyEnergyDrinkPack()
    {
        if (GameProgress.Instance.Data != null)
        {
            // The pack costs 150 and adds 5 Stimulants, the same action type that BuyEnergyDrink
            // adds one at a time.
            if (GameProgress.Instance.Data.Cookies >= energyDrinkPackPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - energyDrinkPackPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Stimulants, 5);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyThunderPack()
    {
        if (GameProgress.Instance.Data != null)
        {
            // The pack costs 150 and adds 3 Thunder.
            if (GameProgress.Instance.Data.Cookies >= thunderPackPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - thunderPackPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Thunder, 3);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }
    public void BuyHypnosisPack()
    {
        if (GameProgress.Instance.Data != null)
        {
            // The pack costs 150 and adds 3 Hypnosis.
            if (GameProgress.Instance.Data.Cookies >= hypnosisPackPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - hypnosisPackPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Hypnosis, 3);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyEnergyDrink()
    {
        if (GameProgress.Instance.Data != null)
        {
            // Uses the per-action price read from PremiumActions in Start, not a fixed number.
            if (GameProgress.Instance.Data.Cookies >= energyDrinkPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - energyDrinkPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Stimulants, 1);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyHypnosis()
    {
        if (GameProgress.Instance.Data != null)
        {
            if (GameProgress.Instance.Data.Cookies >= hypnosisPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - hypnosisPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Hypnosis, 1);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyKick()
    {
        if (GameProgress.Instance.Data != null)
        {
            if (GameProgress.Instance.Data.Cookies >= kickPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - kickPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Kick, 1);
                // Logs the new Kick count after the purchase.
                Debug.Log(GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Kick));
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyThunder()
    {
        if (GameProgress.Instance.Data != null)
        {
            if (GameProgress.Instance.Data.Cookies >= thunderPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - thunderPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Thunder, 1);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyReward()
    {
        if (GameProgress.Instance.Data != null)
        {
            if (GameProgress.Instance.Data.Cookies >= rewardPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - rewardPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Reward, 1);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }


    public void BuyBusinessTrip()
    {
        if (GameProgress.Instance.Data != null)
        {
            // The price is a literal 20 here, not a value read from PremiumActions. It adds one
            // BusinessTrip.
            if (GameProgress.Instance.Data.Cookies >= 20)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - 20;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.BusinessTrip, 1);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuyVampirism()
    {
        if (GameProgress.Instance.Data != null)
        {
            if (GameProgress.Instance.Data.Cookies >= vampirismPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - vampirismPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.Vampirism, 1);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }

    public void BuySpeed()
    {
        if (GameProgress.Instance.Data != null)
        {
            // In this class, speed means PremiumActionsListing.PerformanceX3, both for its price
            // and for the amount added.
            if (GameProgress.Instance.Data.Cookies >= speedPrice)
            {
                GameProgress.Instance.Data.Cookies = GameProgress.Instance.Data.Cookies - speedPrice;
                GameProgress.Instance.Data.PremiumActions.AddActionAmount(GameProgress.PremiumActionsListing.PerformanceX3, 1);
            }
            else
            {
                print("надо реализовать окно не хватает печенек!");
            }

        }
        else
        {
            Debug.Log("Unable to load game data.");
        }

        GameProgress.Instance.Save(false);
        UpdateUI();
    }


    /// <summary>
    /// Reads the language from PlayerPrefs, storing "English" when the key is missing. It then sets
    /// each label from GetStringEx, using keys of the form "Encycloshop_" plus the label's name. It
    /// runs once from Start, so a language change while the shop is open shows only after the scene
    /// reloads.
    /// </summary>
    void TranslateUI()
    {
        ML = new MultiLang();
        string language;
        if (PlayerPrefs.HasKey("language"))
        {
            language = PlayerPrefs.GetString("language");
            print(language);
        }
        else
        {
            // The default is saved at once, so later reads of the "language" key find a value.
            PlayerPrefs.SetString("language", "English");
            PlayerPrefs.Save();
            print("Ошибка, в настройках нет строки language. Переключаю на английский.");
            language = "English";
        }
        // The language is set before any label text is read below.
        ML.SetLanguage(language);

        Encycloshop.text = ML.GetStringEx("Encycloshop");
        ShopDescriprion.text = ML.GetStringEx("Encycloshop_ShopDescription");

        cookiesLabel.text = ML.GetStringEx("Encycloshop_cookiesLabel");
        cookiesDescription.text = ML.GetStringEx("Encycloshop_cookiesDescription");

        noAdsLabel.text = ML.GetStringEx("Encycloshop_noAdsLabel");
        noAdsDescription.text = ML.GetStringEx("Encycloshop_noAdsDescription");

        all1Label.text = ML.GetStringEx("Encycloshop_all1Label");
        all1Description.text = ML.GetStringEx("Encycloshop_all1Description");

        all3Label.text = ML.GetStringEx("Encycloshop_all3Label");
        all3Description.text = ML.GetStringEx("Encycloshop_all3Description");

        all5Label.text = ML.GetStringEx("Encycloshop_all5Label");
        all5Description.text = ML.GetStringEx("Encycloshop_all5Description");

        energyDrinkLabel.text = ML.GetStringEx("Encycloshop_energyDrinkLabel");
        energyDrinkDescription.text = ML.GetStringEx("Encycloshop_energyDrinkDescription");
        energyDrinkYouHave.text = ML.GetStringEx("Encycloshop_energyDrinkYouHave");

        hypnosisLabel.text = ML.GetStringEx("Encycloshop_hypnosisLabel");
        hypnosisDescription.text = ML.GetStringEx("Encycloshop_hypnosisDescription");
        hypnosisYouHave.text = ML.GetStringEx("Encycloshop_hypnosisYouHave");

        kickLabel.text = ML.GetStringEx("Encycloshop_kickLabel");
        kickDescription.text = ML.GetStringEx("Encycloshop_kickDescription");
        kickYouHave.text = ML.GetStringEx("Encycloshop_kickYouHave");

        thunderLabel.text = ML.GetStringEx("Encycloshop_thunderLabel");
        thunderDescription.text = ML.GetStringEx("Encycloshop_thunderDescription");
        thunderYouHave.text = ML.GetStringEx("Encycloshop_thunderYouHave");


        rewardLabel.text = ML.GetStringEx("Encycloshop_rewardLabel");
        rewardDescription.text = ML.GetStringEx("Encycloshop_rewardDescription");
        rewardYouHave.text = ML.GetStringEx("Encycloshop_rewardYouHave");

        vampirismLabel.text = ML.GetStringEx("Encycloshop_vampirismLabel");
        vampirismDescription.text = ML.GetStringEx("Encycloshop_vampirismDescription");
        vampirismYouHave.text = ML.GetStringEx("Encycloshop_vampirismYouHave");

        speedLabel.text = ML.GetStringEx("Encycloshop_speedLabel");
        speedDescription.text = ML.GetStringEx("Encycloshop_speedDescription");
        speedYouHave.text = ML.GetStringEx("Encycloshop_speedYouHave");

        feedLabel.text = ML.GetStringEx("Encycloshop_feedLabel");
        feedDescription.text = ML.GetStringEx("Encycloshop_feedDescription");

        yellLabel.text = ML.GetStringEx("Encycloshop_yellLabel");
        yellDescription.text = ML.GetStringEx("Encycloshop_yellDescription");

        payLabel.text = ML.GetStringEx("Encycloshop_payLabel");
        payDescription.text = ML.GetStringEx("Encycloshop_payDescription");

        candyLabel.text = ML.GetStringEx("Encycloshop_candyLabel");
        candyDescription.text = ML.GetStringEx("Encycloshop_candyDescription");

        coffeeLabel.text = ML.GetStringEx("Encycloshop_coffeeLabel");
        coffeeDescription.text = ML.GetStringEx("Encycloshop_coffeeDescription");

        kissLabel.text = ML.GetStringEx("Encycloshop_kissLabel");
        kissDescription.text = ML.GetStringEx("Encycloshop_kissDescription");

        PointTextHypnosis.text = ML.GetStringEx("Encycloshop_PointTextHypnosis");
        PointTextThunder.text = ML.GetStringEx("Encycloshop_PointTextThunder");

        ItemNameCookies.text = ML.GetStringEx("Encycloshop_ItemNameCookies");
        ItemDescriptionCookies.text = ML.GetStringEx("Encycloshop_ItemDescriptionCookies");
        // The key name ends in 600 like the cookies600 product, which is the pack that also sets
        // the NoAds flag.
        BuyNoAdds600.text = ML.GetStringEx("Encycloshop_BuyNoAdds600");

        x5EnergyDrinkPack.text = ML.GetStringEx("Encycloshop_x5EnergyDrinkPack");
        ItemDescriptionх5EnergyDrinkPack.text = ML.GetStringEx("Encycloshop_ItemDescriptionx5EnergyDrinkPack");

        x3ThunderPack.text = ML.GetStringEx("Encycloshop_x3ThunderPack");
        ItemDescriptionThunderx3Pack.text = ML.GetStringEx("Encycloshop_ItemDescriptionThunderx3Pack");

        x3HypnosisPack.text = ML.GetStringEx("Encycloshop_x3HypnosisPack");
        ItemDescriptionх3HypnosisPack.text = ML.GetStringEx("Encycloshop_ItemDescriptionx3HypnosisPack");
    }
}
