// The common level scene (the GameLoop scene) that every level scene builds on: the camera with the
// game loop, the Main_Canvas with its panels and dialogs, the work sites and the prefabs GameLoop
// instantiates. Per-level code (Levels*.cs) adds its own objects after Build.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class LevelScene
{
    /// <summary>
    /// Builds the common level scene. balance, if given, sets the level's GameBalance values; it runs
    /// before the work sites are made, so each site gets a slot for every unit the balance allows.
    /// Returns the camera object (GameLoop, GameBalance, UpgradeSystem...). The canvas is the object
    /// tagged "Main_Canvas"; its children carry the names GameLoop looks up (ActionsUI, Header,
    /// InfoDialog...), and its inactive "Arrow" is the tutorials' pointer.
    /// </summary>
    public static GameObject Build(Action<GameBalance> balance = null)
    {
        GameObject camera = Obj("Main Camera", null, new Vector3(0f, 50f, 0f), "MainCamera");
        // Looking down on the map, the camera's up is the map's +z.
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        Camera cam = camera.AddComponent<Camera>();
        cam.orthographicSize = 14f;
        GameLoop gameLoop = camera.AddComponent<GameLoop>();
        GameBalance gameBalance = camera.AddComponent<GameBalance>();
        // The beavers (event 2) and their Event2Length come first, the madam (event 1) after them.
        gameBalance.Event2MinStart = 120;
        gameBalance.Event2MaxStart = 180;
        gameBalance.Event1MinStart = 400;
        gameBalance.Event1MaxStart = 460;
        if (balance != null)
            balance(gameBalance);
        Wire(camera.AddComponent<CharacterImages>());
        Audio(camera);
        CameraPan pan = camera.AddComponent<CameraPan>();
        // The map follows the pointer: CameraPan divides PanSpeed by 6, and a pixel spans
        // 2 * size / height world units.
        pan.PanSpeed = 6f * 2f * cam.orthographicSize / Screen.height;
        pan.Threshold = 0.01f;
        pan.MomentumFactor = 0.9f;
        pan.MobileMomentumFactor = 1f;
        camera.AddComponent<TempGUI>();
        Wire(camera.AddComponent<UpgradeSystem>(), 6);
        // Progress frames are indexed 0..10.
        Wire(camera.AddComponent<UnitStatusImages>(), 11);
        Obj("AnalController").AddComponent<AnalController>();

        GameObject canvas = Ui("Main_Canvas", null, "Main_Canvas");
        canvas.AddComponent<Canvas>();
        Dialogs(canvas);
        HeaderControllerEx header = Wire(Ui("Header", canvas).AddComponent<HeaderControllerEx>(), 6);
        header.HeaderBtn.onClick.AddListener(header.SwitchHeaderMode);
        // The collapsed header hides the stock (ResourcesData) and the castle's progress (OtherData).
        foreach (Component part in new Component[] { header.IceText, header.IceCubesText, header.FishText, header.FoodText, header.StarsText, header.CashText, header.CookiesTMP })
            part.transform.SetParent(header.ResourcesData.transform);
        foreach (Component part in new Component[] { header.CastleText, header.CastleSlider, header.Progress, header.Done_50, header.Done_75, header.Done_100 })
            part.transform.SetParent(header.OtherData.transform);
        Actions(canvas);
        FastForward(canvas);
        Secretary(canvas);
        Smuggler(canvas);
        Button("PauseButton", canvas, gameLoop.PauseGame);
        Button("ShopButton", canvas, gameLoop.LoadEncycloshopAdditive);
        GameObject debug = Ui("Debug", canvas);
        Button("Add", debug, gameLoop.Add);
        Button("Educate", debug, gameLoop.Educate);
        Button("ShowScores", debug, gameLoop.ShowScores);
        Button("DeleteScores", debug, gameLoop.DeleteScores);
        Button("SaveSnapshot", debug, gameLoop.Save);
        Button("LoadSnapshot", debug, gameLoop.Load);
        Ui("Arrow", canvas).SetActive(false);
        Victory(canvas, gameLoop);

        Sites(gameBalance);
        Wire(Obj("PX3", null, "PX3").AddComponent<PXController>()).Effect.SetActive(false);
        GameObject destinations = Obj("Destinations");
        destinations.AddComponent<Destinations>();
        Obj("Entrance", destinations, new Vector3(0f, 0f, -27f));
        Obj("SubEntrance1", destinations, new Vector3(-27f, 0f, 0f));
        Obj("SubEntrance2", destinations, new Vector3(27f, 0f, 0f));
        Obj("SubEntrance3", destinations, new Vector3(0f, 0f, 27f));
        Prefabs(gameLoop);

        // Wire last: the fields above are set to the scene's own objects and are kept.
        gameLoop.MainCamera = cam;
        Wire(gameLoop);
        return camera;
    }

    /// <summary>
    /// The music and effects sources, in that order; the music source starts with the main clip,
    /// which PlayMainMusic/PlayEventMusic compare against.
    /// </summary>
    static void Audio(GameObject camera)
    {
        AudioController audio = camera.AddComponent<AudioController>();
        audio.MusicSource = camera.AddComponent<AudioSource>();
        audio.SFXSource = camera.AddComponent<AudioSource>();
        Wire(audio, 2);
        audio.MusicSource.clip = audio.MainMusic;
    }

    static void Dialogs(GameObject canvas)
    {
        ConsolePanel console = Wire(Ui("ConsolePanel", canvas).AddComponent<ConsolePanel>());
        Button("Close", console.gameObject, () => console.gameObject.SetActive(false));
        console.gameObject.SetActive(false);
        Wire(Ui("ConversationDialog", canvas).AddComponent<ConversationDialog>()).gameObject.SetActive(false);
        Wire(Ui("InfoDialog", canvas).AddComponent<InfoDialogController>()).gameObject.SetActive(false);
        Wire(Ui("YesNoDialog", canvas).AddComponent<YesNoDialogController>()).gameObject.SetActive(false);

        PauseDialogController pause = Ui("PauseDialog", canvas).AddComponent<PauseDialogController>();
        Button("Resume", pause.gameObject, pause.Resume);
        Button("Restart", pause.gameObject, pause.Restart);
        Button("Quit", pause.gameObject, pause.Quit);
        pause.gameObject.SetActive(false);
    }

    /// <summary>
    /// ActionsUI: the SwitchMode button and the two panels it switches between, both hidden until a
    /// worker is selected. Every button calls the handler the inspector would give it.
    /// </summary>
    static void Actions(GameObject canvas)
    {
        GameObject actionsUI = Ui("ActionsUI", canvas);
        ActionsUIController actions = actionsUI.AddComponent<ActionsUIController>();

        EffectsController effects = Ui("EffectsPanel", actionsUI).AddComponent<EffectsController>();
        effects.FeedBtn = Button("FeedBtn", effects.gameObject, effects.Feed);
        effects.PayBtn = Button("PayBtn", effects.gameObject, effects.Pay);
        effects.YellBtn = Button("YellBtn", effects.gameObject, effects.Yell);
        effects.CandyBtn = Button("CandyBtn", effects.gameObject, effects.GiveCandy);
        effects.CoffeeBtn = Button("CoffeeBtn", effects.gameObject, effects.GiveCoffee);
        effects.KissBtn = Button("KissBtn", effects.gameObject, effects.Kiss);
        effects.KickBtn = Button("KickBtn", effects.gameObject, effects.Kick);
        effects.EnergyDrinkBtn = Button("EnergyDrinkBtn", effects.gameObject, effects.GiveEnergyDrink);
        effects.RewardBtn = Button("RewardBtn", effects.gameObject, effects.GrantReward);
        effects.PerformanceX3Btn = Button("PerformanceX3Btn", effects.gameObject, effects.PerformanceX3);
        effects.VampirismBtn = Button("VampirismBtn", effects.gameObject, effects.Vampirism);
        effects.ThunderBtn = Button("ThunderBtn", effects.gameObject, effects.Thunder);
        effects.HypnosysBtn = Button("HypnosysBtn", effects.gameObject, effects.Hypnosis);
        // The Russian layout's copies of the two buttons, hidden in English.
        effects.ThunderBtnRus = Button("ThunderBtnRus", effects.gameObject, effects.Thunder);
        effects.HypnosysBtnRus = Button("HypnosysBtnRus", effects.gameObject, effects.Hypnosis);
        effects.ThunderQuantityRus = Ui<Text>("ThunderQuantityRus", effects.ThunderBtnRus.gameObject);
        effects.HypnosysQuantityRus = Ui<Text>("HypnosysQuantityRus", effects.HypnosysBtnRus.gameObject);
        effects.ThunderBtnRus.gameObject.SetActive(false);
        effects.HypnosysBtnRus.gameObject.SetActive(false);
        GameObject hand = Obj("VampireHand", null, "VampireHand");
        effects.VampireHand = EngineHost.Prefab(hand);
        Wire(effects);

        TrainingController training = Ui("TrainingPanel", actionsUI).AddComponent<TrainingController>();
        training.FisherButton = Button("FisherButton", training.gameObject, training.FisherTraining);
        training.IceCrusherButton = Button("IceCrusherButton", training.gameObject, training.IceCrusherTraining);
        training.StarCatcherButton = Button("StarCatcherButton", training.gameObject, training.StarCatcherTraining);
        training.CookButton = Button("CookButton", training.gameObject, training.CookTraining);
        training.IceCutterButton = Button("IceCutterButton", training.gameObject, training.IceCutterTraining);
        training.VendorButton = Button("VendorButton", training.gameObject, training.VendorTraining);
        training.BuilderButton = Button("BuilderButton", training.gameObject, training.BuilderTraining);
        Wire(training);
        training.BuilderDisabled.SetActive(false);

        actions.EffectsController = effects;
        actions.TrainingController = training;
        actions.SwitchMode = Button("SwitchMode", actionsUI, actions.Switch);
        Wire(actions);
        effects.gameObject.SetActive(false);
        training.gameObject.SetActive(false);
    }

    static void FastForward(GameObject canvas)
    {
        GameObject group = Ui("FastForwardGroup", canvas);
        FastForwardController fastForward = group.AddComponent<FastForwardController>();
        Button("FastForward", group, () => fastForward.SpeedUp(true));
        Button("FastForward3", group, () => fastForward.SpeedUp3(true));
        Button("FastForward5", group, () => fastForward.SpeedUp5(true));
        Button("NormalSpeed", group, () => fastForward.SpeedUp(false));
    }

    static void Secretary(GameObject canvas)
    {
        Secretary secretary = Ui("Secretary", canvas).AddComponent<Secretary>();
        secretary.Btn1 = Button("Btn1", secretary.gameObject, secretary.ShowMessage);
        secretary.Btn2 = Button("Btn2", secretary.gameObject, secretary.ShowMessage);
        Wire(secretary);
    }

    /// <summary>
    /// The smuggler's offer: its button shows twice in a level, for 30 s each time; three bonuses
    /// paid in cookies.
    /// </summary>
    static void Smuggler(GameObject canvas)
    {
        KontrabandaManager smuggler = Ui("Kontrabanda", canvas).AddComponent<KontrabandaManager>();
        smuggler.FirstAppearanceTime = 90;
        smuggler.FirstShowDuration = 30;
        smuggler.SecondAppearanceTime = 600;
        smuggler.SecondShowDuration = 30;
        smuggler.item1 = KontrabandaManager.BonusItem.Food;
        smuggler.amount1 = 5;
        smuggler.price1 = 20;
        smuggler.item2 = KontrabandaManager.BonusItem.IceCubes;
        smuggler.amount2 = 5;
        smuggler.price2 = 30;
        smuggler.item3 = KontrabandaManager.BonusItem.Time;
        smuggler.amount3 = 60;
        smuggler.price3 = 40;
        smuggler.bonusText1 = "+500 food";
        smuggler.bonusText2 = "+500 ice cubes";
        smuggler.bonusText3 = "+60 s";

        smuggler.BonusButton = Button("BonusButton", smuggler.gameObject, () =>
        {
            smuggler.ShowBonusMenu();
            smuggler.Pause();
        }).gameObject;
        smuggler.TimerTMP = Ui<TextMeshProUGUI>("TimerTMP", smuggler.BonusButton);
        smuggler.BonusMenuBackground = Ui("BonusMenuBackground", smuggler.gameObject);
        smuggler.BonusMenu = Ui("BonusMenu", smuggler.gameObject);
        smuggler.Button1 = Slot(smuggler.BonusMenu, 1, smuggler.BuyItem1, out smuggler.Image1, out smuggler.BonusDescText1, out smuggler.BonusPriceText1);
        smuggler.Button2 = Slot(smuggler.BonusMenu, 2, smuggler.BuyItem2, out smuggler.Image2, out smuggler.BonusDescText2, out smuggler.BonusPriceText2);
        smuggler.Button3 = Slot(smuggler.BonusMenu, 3, smuggler.BuyItem3, out smuggler.Image3, out smuggler.BonusDescText3, out smuggler.BonusPriceText3);
        Button("Exit", smuggler.BonusMenu, smuggler.ExitBonusMenu);
        smuggler.KontrabandaWindowCaptionText = Ui<Text>("KontrabandaWindowCaptionText", smuggler.BonusMenu);
        smuggler.KontrabandistText = Ui<Text>("KontrabandistText", smuggler.BonusMenu);
        smuggler.image1 = Asset<Sprite>("BonusFood");
        smuggler.image2 = Asset<Sprite>("BonusIceCubes");
        smuggler.image3 = Asset<Sprite>("BonusTime");
        smuggler.BonusButton.SetActive(false);
        smuggler.BonusMenu.SetActive(false);
        smuggler.BonusMenuBackground.SetActive(false);
    }

    static Button Slot(GameObject menu, int index, Action buy, out Image image, out Text desc, out Text price)
    {
        Button button = Button("Button" + index, menu, buy);
        image = Ui<Image>("Image", button.gameObject);
        desc = Ui<Text>("Desc", button.gameObject);
        price = Ui<Text>("Price", button.gameObject);
        return button;
    }

    /// <summary>The end-of-level screen: the victory text and the stars that appear one by one.</summary>
    static void Victory(GameObject canvas, GameLoop gameLoop)
    {
        GameObject stars = Ui("Stars", canvas);
        StarsController starsController = stars.AddComponent<StarsController>();
        starsController.Stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            starsController.Stars[i] = Ui("Star" + (i + 1), stars);
            starsController.Stars[i].SetActive(false);
        }
        stars.SetActive(false);
        gameLoop.Stars = stars;
        gameLoop.VictoryStars = Ui("VictoryStars", canvas);
        gameLoop.VictoryStars.SetActive(false);
        gameLoop.VictoryTextTMP = Ui<TextMeshProUGUI>("VictoryText", canvas);
        gameLoop.VictoryTextTMP.gameObject.SetActive(false);
        gameLoop.MadamKiss = Ui("MadamKiss", canvas);
        gameLoop.MadamKiss.SetActive(false);
    }

    /// <summary>
    /// The work sites: slot objects tagged per site (sorted by name into Site.Positions). Each site
    /// holds as many slots as its unit type may count (the start count or the cap, whichever is
    /// larger); slots are 3 units apart so a tap finds the unit it aims at.
    /// </summary>
    static void Sites(GameBalance b)
    {
        int units = b.Buiders + b.Cooks + b.IceHandlers + b.IceDealers + b.Fishers + b.MeteoriteCatchers + b.Vendors;
        Site("CM_P", new Vector3(0f, 0f, 8f), Math.Max(b.Buiders, b.MaxBuilders));
        Site("ST_P", new Vector3(0f, 0f, -6f), Math.Max(units, 10));
        Site("IW_P", new Vector3(-16f, 0f, 9f), Math.Max(b.IceHandlers, b.MaxPerType));
        Site("FC_P", new Vector3(-16f, 0f, 0f), Math.Max(b.Fishers, b.MaxPerType));
        Site("VC_P", new Vector3(-16f, 0f, -9f), Math.Max(b.Vendors, b.MaxPerType));
        Site("IC_P", new Vector3(16f, 0f, 9f), Math.Max(b.IceDealers, b.MaxPerType));
        Site("MC_P", new Vector3(16f, 0f, 0f), Math.Max(b.MeteoriteCatchers, b.MaxPerType));
        Site("CS_P", new Vector3(16f, 0f, -9f), Math.Max(b.Cooks, b.MaxPerType));
    }

    static void Site(string tag, Vector3 center, int count)
    {
        GameObject site = Obj(tag);
        for (int i = 0; i < count; i++)
        {
            // Rows of five, the next row further from the map's middle line.
            Vector3 offset = new Vector3((i % 5 - 2) * 3f, 0f, (i / 5) * (center.z < 0 ? -3f : 3f));
            Obj(tag + "_" + i.ToString("D2"), site, center + offset, tag);
        }
    }

    /// <summary>The objects GameLoop instantiates: the cookies of the end screen and the beavers' logs.</summary>
    static void Prefabs(GameLoop gameLoop)
    {
        GameObject cookie = Obj("CookieCanvas", null, "Cookie");
        CookieController cookieController = cookie.AddComponent<CookieController>();
        cookieController.ScreenDestination = new Vector3(1800f, 60f, 0f);
        gameLoop.CookieCanvas = EngineHost.Prefab(cookie);

        GameObject logs = Obj("Logs");
        IrritatingBeavers beavers = logs.AddComponent<IrritatingBeavers>();
        Vector3[] places =
        {
            new Vector3(-7f, 0f, -3f), new Vector3(7f, 0f, -3f), new Vector3(0f, 0f, 2f),
            new Vector3(-7f, 0f, 4f), new Vector3(7f, 0f, 4f)
        };
        beavers.Logs = new Transform[places.Length];
        for (int i = 0; i < places.Length; i++)
        {
            GameObject log = Obj("Log" + i, logs, places[i]);
            log.AddComponent<LogBehaviour>();
            BoxCollider box = log.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // Taller than a unit's sphere, so a tap on the log hits the log first.
            box.size = new Vector3(3f, 6f, 3f);
            log.SetActive(false);
            beavers.Logs[i] = log.transform;
        }
        gameLoop.Logs = EngineHost.Prefab(logs).transform;
    }
}
