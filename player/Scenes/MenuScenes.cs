// The scenes that are not levels: intro, map (main menu), results, character choice, final cut scene
// and the shop. Each holds what the game's code looks up, wired as the scene file would wire it.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds each non-level scene in code: it creates the UI and world objects, attaches the game's
/// controller components, and fills in the fields and button callbacks those controllers read. Each
/// public method builds one scene. Private helpers make the repeated pieces, and Hidden deactivates
/// an object and returns it so it can be assigned inline. Reflection is used twice.
/// LevelDataLoader's building fields are set by name from Buildings. IAPManager's GameObject fields
/// and Trigger methods are enumerated to make encyclopedia demos, and Handler binds buttons to its
/// methods by name. Wire is called after the explicit fields are set, and some later lines depend
/// on that order.
/// </summary>
public static class MenuScenes
{
    /// <summary>
    /// Each name becomes a settings button that passes the same string to SetLanguage. The foreach
    /// variable is captured afresh on each iteration, so each button keeps its own language.
    /// </summary>
    static readonly string[] Languages = { "English", "French", "German", "Russian", "Spanish" };
    /// <summary>
    /// Each entry must match a public field name on LevelDataLoader, because GetField looks it up
    /// by that string. A name with no such field makes GetField return null, and the SetValue call
    /// then throws.
    /// </summary>
    static readonly string[] Buildings = { "Rescue", "NavigationTower", "Buffet", "Hospital", "PowerStation", "Housing", "Propeller", "Palace" };

    /// Scene 0: the intro; its last step (or End) saves a new game and opens the map.
    public static void IntroCutScene()
    {
        GameObject canvas = Ui("IntroCanvas");
        Ui<Image>("CutSceneBackgroundImage", canvas);
        IntroCutSceneController intro = canvas.AddComponent<IntroCutSceneController>();
        intro.slides = Assets<Sprite>("IntroSlide", 1);
        intro.SceneObjects = new GameObject[16];
        for (int i = 0; i < 16; i++)
        {
            // Builds the 16 intro frames that the loop below stores in SceneObjects.
            GameObject frame = Ui("SceneObject" + i, canvas);
            // Frames 1, 5, 8, 10 and 15 are pictures; the others carry a caption.
            if (i != 1 && i != 5 && i != 8 && i != 10 && i != 15)
                Ui<TextMeshProUGUI>("Text", frame);
            // Every frame starts inactive.
            frame.SetActive(false);
            intro.SceneObjects[i] = frame;
        }
        Button("Next", canvas, intro.Next);
        Button("End", canvas, intro.End);
    }

    /// Scene 1: the map and main menu.
    public static void GlobalMapChoose()
    {
        Obj("MenuAudio", null, "MenuAudio").AddComponent<AudioSource>().clip = Asset<AudioClip>("MenuMusic");
        Wire(Obj("AdManager").AddComponent<AdManager>());

        GameObject window = Ui("MainMenuWindow");
        MainMenuController menu = window.AddComponent<MainMenuController>();
        menu.ProgressBar = Ui<Slider>("ProgressBar", window);
        Hidden(menu.ProgressBar.gameObject);
        GameObject map = Ui("Map", window);
        // Gives LevelImages the 33 slot sprites built by LevelLineImages.
        map.AddComponent<LevelImages>().Pictures = LevelLineImages();
        LevelDataLoader loader = map.AddComponent<LevelDataLoader>();
        map.AddComponent<UnityEngine.UI.Extensions.ScrollSnap>();
        foreach (string building in Buildings)
            typeof(LevelDataLoader).GetField(building).SetValue(loader, Ui<Image>(building, map).gameObject);

        // 16 slots: the 8 levels, the continue slot (the final cut scene) and 7 that never open.
        GameObject slots = Ui("LevelSlots", map);
        loader.LevelObj = new GameObject[16];
        for (int i = 0; i < 16; i++)
        {
            // Index 8 is named "Continue", so the other names skip "Level9": i=7 gives Level8, i=8
            // gives Continue, and i=9 gives Level10, up to Level16.
            GameObject slot = Button(i == 8 ? "Continue" : "Level" + (i + 1), slots).gameObject;
            Ui<Image>("Image", slot);
            Ui<Text>("Text", slot).text = i == 8 ? "" : (i + 1).ToString();
            loader.LevelObj[i] = slot;
        }
        // ContinueObj is the same object as LevelObj[8], not a separate slot.
        loader.ContinueObj = loader.LevelObj[8];
        loader.Cookies = Ui<TextMeshProUGUI>("Cookies", map);
        loader.Cookies.text = "0";
        loader.Arrow = Hidden(Ui("Arrow", map));
        // The swim-away button's target is not in the game's code; it is only shown.
        loader.SwimAwayButton = Button("SwimAwayButton", map);
        Hidden(loader.SwimAwayButton.gameObject);

        GameObject superLevel = Ui("SuperLevel", window);
        // Id 14 is the super level scene built by Levels.SuperLevel.
        loader.SuperLevelButton = Button("SuperLevelButton", superLevel, () => loader.LoadLevelByID(14)).gameObject;
        GameObject warning = Ui("SuperLevelMessage", superLevel);
        SLMessage message = warning.AddComponent<SLMessage>();
        message.Arrow = Hidden(Ui("SuperLevelArrow", superLevel));
        message.OkBtn = Button("OkBtn", warning);
        message.okText = Ui<TextMeshProUGUI>("Text", message.OkBtn.gameObject);
        Wire(message);
        loader.SuperLevelMessage = Hidden(warning);
        // Re-shows the warning that was hidden when it was assigned to SuperLevelMessage; the
        // lambda captures that object.
        Button("SuperLevelInfo", superLevel, () => warning.SetActive(true));
        Wire(loader, 3);
        // buildingManagementObj is not assigned above, so this line relies on the Wire call just
        // before it having set it. Keep the two in this order.
        Hidden(loader.buildingManagementObj);

        Settings(window, loader, menu);
        // AdsDialogs must run before any click on WatchAdButton, because the button's handler
        // reads ShowAdsDialogsTranslate.Instance and looks up the child named "ShowAdsDialog" that
        // AdsDialogs creates.
        AdsDialogs();
        Button("WatchAdButton", window, () =>
        {
            ShowAdsDialogsTranslate ads = ShowAdsDialogsTranslate.Instance;
            ads.Background.SetActive(true);
            ads.transform.Find("ShowAdsDialog").gameObject.SetActive(true);
        });
        ShopCaller shop = window.AddComponent<ShopCaller>();
        Button("ShopButton", window, shop.LoadShopScene);
    }

    /// <summary>
    /// Builds the settings panel and its restart confirmation. The lambdas capture panel, dialog,
    /// loader and menu, so they act on these instances when clicked.
    /// </summary>
    static void Settings(GameObject window, LevelDataLoader loader, MainMenuController menu)
    {
        GameObject panel = Ui("SettingsPanel", window);
        SettingsController settings = panel.AddComponent<SettingsController>();
        settings.settingsText = Ui<Text>("Title", panel);
        settings.MusicButtonImage = Button("MusicButton", panel, settings.SwitchMusic).image;
        settings.musicText = Ui<Text>("Text", settings.MusicButtonImage.gameObject);
        settings.SFXButtonImage = Button("SFXButton", panel, settings.SwitchSFX).image;
        settings.soundText = Ui<Text>("Text", settings.SFXButtonImage.gameObject);
        settings.languageText = Ui<Text>("Language", panel);
        foreach (string language in Languages)
            Button(language, panel, () => settings.SetLanguage(language));
        // Restarting deletes the save and begins again as a first launch does, with the intro.
        GameObject dialog = Ui("RestartDialog", panel);
        // restartText receives the button's label Text, not the button itself; the same holds for
        // the yes and no labels below.
        settings.restartText = Label(Button("RestartButton", panel, () => dialog.SetActive(true)));
        settings.restartWarningText = Ui<Text>("Warning", dialog);
        settings.restartYesText = Label(Button("RestartYes", dialog, () =>
        {
            // The save is deleted before scene 0 is loaded, so the intro starts with no save
            // present.
            loader.DeleteSaveFile();
            menu.LoadSceneWithProgressBar(0);
        }));
        settings.restartNoText = Label(Button("RestartNo", dialog, () => dialog.SetActive(false)));
        // The dialog and the panel both start hidden; SettingsButton opens the panel, and
        // RestartButton opens the dialog.
        Hidden(dialog);
        Button("CloseSettings", panel, () => panel.SetActive(false));
        Hidden(panel);
        Button("SettingsButton", window, () => panel.SetActive(true));
    }

    /// The rewarded-ad dialogs: one object kept across scenes (ShowAdsDialogsTranslate).
    static void AdsDialogs()
    {
        GameObject root = Ui("ShowAdsDialogs");
        ShowAdsDialogsTranslate ads = root.AddComponent<ShowAdsDialogsTranslate>();
        // The chained assignment stores the hidden background in the component and also in a local
        // variable that the button lambdas capture.
        GameObject background = ads.Background = Hidden(Ui("Background", root));
        GameObject ask = Hidden(Ui("ShowAdsDialog", root));
        ads.ShowAdsText = Ui<Text>("Text", ask);
        ads.ShowAdsYesText = Label(Button("ShowAdsYes", ask, () =>
        {
            // Both the dialog and the background are hidden before ShowRewarded(1) is called.
            ask.SetActive(false);
            background.SetActive(false);
            AdManager.Instance.ShowRewarded(1);
        }));
        ads.ShowAdsNoText = Label(Button("ShowAdsNo", ask, () =>
        {
            ask.SetActive(false);
            background.SetActive(false);
        }));
        // The reward dialog starts hidden, and none of the code here shows it again; its RewardOk
        // button only hides it and the background.
        GameObject reward = ads.GetRewardDialogObj = Hidden(Ui("GetRewardDialog", root));
        ads.YourCookiesText = Ui<Text>("Text", reward);
        Button("RewardOk", reward, () =>
        {
            reward.SetActive(false);
            background.SetActive(false);
        });
    }

    /// LevelImages: the slot pictures "GM_levelLine_L{thumbnail}S{stars}" and the grey locked one.
    static LevelImages.NamedImage[] LevelLineImages()
    {
        // The array holds 32 entries, eight thumbnails times stars 0 to 3, plus a final grey
        // entry.
        LevelImages.NamedImage[] pictures = new LevelImages.NamedImage[33];
        // Integer division gives the thumbnail and the remainder gives the stars: i=0 gives L1S0,
        // i=5 gives L2S1, and i=31 gives L8S3.
        for (int i = 0; i < 32; i++)
            pictures[i].Name = "GM_levelLine_L" + (i / 4 + 1) + "S" + i % 4;
        pictures[32].Name = "GM_levelLine_gr";
        // The second loop loads a sprite for every entry, including the grey one at index 32.
        for (int i = 0; i < pictures.Length; i++)
            pictures[i].Image = Asset<Sprite>(pictures[i].Name);
        return pictures;
    }

    /// Scene 5: the results of LastFinishedLevel.
    public static void Results()
    {
        GameObject canvas = Ui("Results");
        ResultsLoader results = canvas.AddComponent<ResultsLoader>();
        results.AudioSource = canvas.AddComponent<AudioSource>();
        results.Name = Ui<Text>("PlayerName", canvas);
        results.levelNumber = Ui<Text>("LevelNumber", canvas);
        results.Building = Ui<Image>("Building", canvas);
        // Only the plaque of the result is shown; each holds its architect and king speech.
        results.FailGameObject = Plaque("Fail", canvas, out results.FailArcitectSpeech, out results.FailKingSpeech);
        // LooseText is a child of the fail plaque, so it is hidden along with it.
        results.LooseText = Ui<Text>("LooseText", results.FailGameObject);
        results.BronzeGameObject = Plaque("Bronze", canvas, out results.Star1ArcitectSpeech, out results.Star1KingSpeech);
        results.SilverGameObject = Plaque("Silver", canvas, out results.Star2ArcitectSpeech, out results.Star2KingSpeech);
        results.GoldGameObject = Plaque("Gold", canvas, out results.Star3ArcitectSpeech, out results.Star3KingSpeech);
        results.DropGameObject = Hidden(Ui("Drop", canvas));
        Wire(results, 4);
        Button("Retry", canvas, results.RestartLevel);
        Button("Map", canvas, results.LoadMainMenu);
    }

    /// <summary>
    /// Creates a plaque with its architect and king speech texts, hiding it before returning it.
    /// </summary>
    static GameObject Plaque(string name, GameObject parent, out TMP_Text architect, out TMP_Text king)
    {
        GameObject plaque = Ui(name, parent);
        architect = Ui<TextMeshProUGUI>("ArchitectSpeech", plaque);
        king = Ui<TextMeshProUGUI>("KingSpeech", plaque);
        return Hidden(plaque);
    }

    /// Scene 6: pick one of three characters and type a name; Play saves a new game with them.
    public static void CharacterChoise()
    {
        GameObject canvas = Ui("CharacterChoise");
        CharacterChoiseController choice = canvas.AddComponent<CharacterChoiseController>();
        choice.FullBodyImage = Ui<Image>("FullBody", canvas);
        choice.Pointer = Ui("Pointer", canvas).transform;
        // The three slots sit 400 units apart around x=960, at 560, 960 and 1360, and pass 1, 2
        // and 3 to SelectCharacter.
        choice.Slot1 = Slot("Martin", canvas, -400, () => choice.SelectCharacter(1));
        choice.Slot2 = Slot("Katie", canvas, 0, () => choice.SelectCharacter(2));
        choice.Slot3 = Slot("Eugene", canvas, 400, () => choice.SelectCharacter(3));
        choice.PlayerName = Ui<InputField>("PlayerName", canvas);
        // The name field starts filled with "Player".
        choice.PlayerName.text = "Player";
        Wire(choice);
        // The name is taken when Play is pressed, then the new save is made.
        Button("Play", canvas, () =>
        {
            choice.SetCharName();
            choice.CreateNewGameData();
        });
    }

    static Transform Slot(string name, GameObject parent, float x, Action onClick)
    {
        Button slot = Button(name, parent, onClick);
        // Sets the world position rather than an anchored position. For example, Katie, with x=0,
        // lands at (960, 700, 0).
        slot.transform.position = new Vector3(960 + x, 700, 0);
        return slot.transform;
    }

    /// Scene 7: "to be continued", fading to black, then back to the map.
    public static void FinalCutScene()
    {
        GameObject camera = Obj("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>().clip = Asset<AudioClip>("FinalMusic");
        GameObject canvas = Ui("FinalCutScene");
        Ui<Image>("FadeOut", canvas).gameObject.AddComponent<CutSceneFadeOut>();
        FinalCutSceneControllerNew final = canvas.AddComponent<FinalCutSceneControllerNew>();
        final.ToBeContinuedText = Ui<TextMeshProUGUI>("ToBeContinued", canvas);
        final.IfNotExecutedText = Ui<TextMeshProUGUI>("IfNotExecuted", canvas);
        Button("Next", canvas, final.Next);
    }

    /// <summary>
    /// Each entry names both a button and an IAPManager method bound through Handler. It must match
    /// a parameterless void method on IAPManager, or building the scene throws.
    /// </summary>
    static readonly string[] CookieBuys = { "BuyEnergyDrink", "BuyHypnosis", "BuyKick", "BuyThunder", "BuyReward",
        "BuyVampirism", "BuySpeed", "BuyBusinessTrip", "BuyEnergyDrinkPack", "BuyThunderPack", "BuyHypnosisPack",
        "BuyAll1", "BuyAll3", "BuyAll5" };
    /// <summary>
    /// These are bound the same way as CookieBuys, but placed under the Cookies page.
    /// </summary>
    static readonly string[] MoneyBuys = { "BuyCookies100", "BuyCookies250", "BuyCookies500", "BuyCookies200",
        "BuyCookies400", "BuyCookies600", "BuySubscription", "RestorePurchases" };

    /// Scene 11: the shop and encyclopedia, opened from the map or over a paused level.
    public static void EncycloShop()
    {
        GameObject root = Ui("EncycloShop");
        IAPManager shop = root.AddComponent<IAPManager>();
        GameObject noAds = Ui("Page_00_NoAds", root);
        shop.BuyNoAdsCountButton = Button("BuyNoAds", noAds, shop.BuyNoAds);
        GameObject premium = Ui("Premium", root);
        foreach (string buy in CookieBuys)
            Button(buy, premium, Handler(shop, buy));
        GameObject cookies = Ui("Cookies", root);
        foreach (string buy in MoneyBuys)
            Button(buy, cookies, Handler(shop, buy));

        // The encyclopedia: each demo object has an Animator and a button that plays it.
        GameObject encyclopedia = Ui("Encyclopedia", root);
        // Each public GameObject field of IAPManager gets a demo object with the same name. That
        // object's Animator controller is loaded from an asset of the same name, and the field is
        // then set to the object.
        foreach (FieldInfo field in typeof(IAPManager).GetFields())
        {
            if (field.FieldType != typeof(GameObject))
                continue;
            GameObject demo = Ui(field.Name, encyclopedia);
            demo.AddComponent<Animator>().runtimeAnimatorController = Asset<RuntimeAnimatorController>(field.Name);
            field.SetValue(shop, demo);
        }
        // Any public method whose name starts with "Trigger" gets a button. The name drops the
        // 7-letter prefix and any "Animation", so a method named TriggerXAnimation gives the
        // button DemoX. Each such method must be parameterless and void for Handler to bind it.
        foreach (MethodInfo method in typeof(IAPManager).GetMethods())
            if (method.Name.StartsWith("Trigger"))
                Button("Demo" + method.Name.Substring(7).Replace("Animation", ""), encyclopedia, Handler(shop, method.Name));
        // Wire runs only after the fields set by reflection above are filled.
        Wire(shop);
        Button("ResetBuys", Ui("Debug", root), shop.ResetBuys);
        Button("Exit", root, shop.Exit);
    }

    /// <summary>
    /// CreateDelegate binds the named instance method to an Action. If no parameterless void method
    /// by that name exists, it throws ArgumentException.
    /// </summary>
    static Action Handler(MonoBehaviour target, string method)
    {
        return (Action)Delegate.CreateDelegate(typeof(Action), target, method);
    }

    /// <summary>
    /// Creates the label Text as a child of the button's object and returns it.
    /// </summary>
    static Text Label(Button button)
    {
        return Ui<Text>("Text", button.gameObject);
    }

    /// <summary>
    /// Deactivates the object and returns it, so creation, hiding and assignment fit in one
    /// expression.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }
}
