// The super level scene (14): the common level scene plus the delivery quests, the random events
// and their props, and the results screen with the leaderboard buttons.
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static SceneKit;

public static partial class Levels
{
    /// <summary>
    /// One worker of each kind, so every walrus spot blocks someone; ten minutes, which delivered
    /// quests extend. The secretary's own events are off: the events generator brings the madam.
    /// </summary>
    public static void SuperLevel()
    {
        LevelScene.Build(b =>
        {
            b.Buiders = b.Cooks = b.IceHandlers = b.IceDealers = b.Fishers = b.MeteoriteCatchers = b.Vendors = 1;
            b.MaxGameCycles = 600;
            b.CanCarry = 100;
            b.Ice = b.IceCubes = b.Fish = b.Food = b.Cash = 200;
            b.Meteorites = 0;
            NoSecretaryEvents(b);
        });
        GameObject canvas = GameObject.FindGameObjectWithTag("Main_Canvas");

        SuperLevelController sl = Ui("SuperLevel", canvas).AddComponent<SuperLevelController>();
        sl.CargoSprites = Assets<Sprite>("Cargo", 7);
        sl.GameOverMenu = SlGameOverMenu(canvas);
        sl.Arrow = canvas.transform.Find("Arrow").gameObject;
        sl.AirShip = Obj("AirShip", null, new Vector3(0f, 10f, 0f));
        sl.AirShip.AddComponent<SpriteRenderer>();
        sl.AirShip.SetActive(false);
        sl.RoyalParticles = SlRoyalParticles();
        sl.BoxPrefab = SlBox();
        sl.UFOPrefab = SlUfo();
        sl.Walrus = SlWalrus();
        // Indexed as SuperWalrusController.DetermineHarassmentTargetByIndex: ice dealers, ice
        // handlers, vendors, meteorite catchers, cooks; each spot halfway from the site to the storage.
        Vector3[] walrusSpots =
        {
            new Vector3(9f, 0f, -1f), new Vector3(-9f, 0f, -1f), new Vector3(-9f, 0f, -13f),
            new Vector3(9f, 0f, -7f), new Vector3(9f, 0f, -13f)
        };
        sl.WalrusPoint = new Transform[walrusSpots.Length];
        for (int i = 0; i < walrusSpots.Length; i++)
            sl.WalrusPoint[i] = Obj("WalrusPoint" + i, null, walrusSpots[i]).transform;

        // The storage building: snow turns its sprite; while snowed in, a tap on it clears it.
        GameObject storage = Obj("StorageBuilding", null, new Vector3(0f, 0f, -21f));
        sl.StorageBuilding = storage.AddComponent<SpriteRenderer>();
        sl.StorageSphereCollider = storage.AddComponent<SphereCollider>();
        sl.StorageSphereCollider.radius = 2f;
        sl.StorageSphereCollider.enabled = false;
        sl.StorageCleaningController = storage.AddComponent<StorageCleaningController>();
        sl.StorageCleaningController.enabled = false;
        sl.SnowParticleSystem = Obj("SnowParticleSystem", storage).AddComponent<ParticleSystem>();
        sl.SnowParticleSystem.gameObject.SetActive(false);

        GameObject chief = Obj("Chief", null, new Vector3(-8f, 0f, 22f), "Chief");
        chief.AddComponent<Animator>();
        chief.AddComponent<SphereCollider>().radius = 2f;
        Text countDown = Ui<Text>("CountDownText", chief);
        countDown.text = "30";
        chief.AddComponent<SLChiefController>().CountDownText = countDown;
        chief.SetActive(false);
        sl.ChiefGameObject = chief;

        Wire(sl);
        sl.StorageBuilding.sprite = sl.Storage0;
        sl.AcceptBtn1.onClick.AddListener(() => sl.PassQuest(1));
        sl.AcceptBtn2.onClick.AddListener(() => sl.PassQuest(2));
        sl.AcceptBtn3.onClick.AddListener(() => sl.PassQuest(3));

        SuperLevelEventsGenerator events = Obj("SuperLevelEventsGenerator").AddComponent<SuperLevelEventsGenerator>();
        events.interactiveEventsList = SlEvents();
        events.repeatLastEvent = true;
        events.timeBetweenRepeats = 60f;
    }

    /// <summary>
    /// Each event once, one at a time, then a draw every minute from weights that grow while an
    /// event is not drawn; the last event drawn gets half its weight.
    /// </summary>
    static GameEventUnit[] SlEvents()
    {
        return new[]
        {
            new GameEventUnit { eventTime = 40, Boxes = 100 },
            new GameEventUnit { eventTime = 90, Cook = 100 },
            new GameEventUnit { eventTime = 140, Snow = 100 },
            new GameEventUnit { eventTime = 200, UFO = 100 },
            new GameEventUnit { eventTime = 260, Walrus = 100 },
            new GameEventUnit { eventTime = 320, Madam = 100 },
            new GameEventUnit { eventTime = 400, King = 100 },
            new GameEventUnit
            {
                eventTime = 480, NoEvent = 30, Boxes = 10, Cook = 10, King = 10, Madam = 10, Snow = 10, UFO = 10,
                Walrus = 10, includeUnusedWeights = true, scaleLastEvent = 0.5f
            }
        };
    }

    /// <summary>The game-over menu: the points counting up and the leaderboard, restart and quit buttons.</summary>
    static GameObject SlGameOverMenu(GameObject canvas)
    {
        GameObject menu = Ui("GameOverMenu", canvas);
        SLResultsScreen results = menu.AddComponent<SLResultsScreen>();
        TextMeshProUGUI counter = Ui<TextMeshProUGUI>("Counter", menu);
        counter.text = "0";
        counter.gameObject.AddComponent<Counter>();
        Button("ShowLeaderboards", menu, results.ShowLeaderboards);
        Button("SendScoresToLeaderboard", menu, results.SendScoresToLeaderboard);
        Button("Restart", menu, results.Restart);
        Button("Quit", menu, results.Quit);
        Wire(results);
        Wire(menu.AddComponent<SLTranslateLevelComplete>());
        menu.SetActive(false);
        return menu;
    }

    /// <summary>
    /// The king's aura: workers it touches stand still. No wider than the king's own collider, so
    /// a tap on the king still finds the king.
    /// </summary>
    static GameObject SlRoyalParticles()
    {
        GameObject particles = Obj("RoyalParticles");
        particles.AddComponent<ParticleSystem>();
        SphereCollider aura = particles.AddComponent<SphereCollider>();
        aura.isTrigger = true;
        aura.radius = 2f;
        particles.AddComponent<KingTriggerController>();
        return EngineHost.Prefab(particles);
    }

    /// <summary>A box dropped from the sky; tapped, it opens with a random outcome.</summary>
    static GameObject SlBox()
    {
        GameObject box = Obj("SuperBox", null, new Vector3(0f, 10f, 20f), "RandomBox");
        SuperBoxController controller = box.AddComponent<SuperBoxController>();
        controller.BoxFalling = Asset<Sprite>("BoxFalling");
        controller.BoxStanding = Asset<Sprite>("BoxStanding");
        controller.BoxOpened = Asset<Sprite>("BoxOpened");
        controller.Particles = EngineHost.Prefab(Obj("BoxParticles"));
        box.AddComponent<SpriteRenderer>().sprite = controller.BoxFalling;
        box.AddComponent<SphereCollider>().radius = 1.5f;
        return EngineHost.Prefab(box);
    }

    /// <summary>The UFO: it adds its own colliders when it appears.</summary>
    static GameObject SlUfo()
    {
        GameObject ufo = Obj("UFO", null, new Vector3(0f, 0f, 24f));
        ufo.AddComponent<AudioSource>();
        ufo.AddComponent<NavMeshAgent>();
        ufo.AddComponent<SuperUFOController>().UFOAnimator = ufo.AddComponent<Animator>();
        return EngineHost.Prefab(ufo);
    }

    /// <summary>The walrus: its trigger stops one kind of worker; tapped with 300 fish it is fed and goes.</summary>
    static GameObject SlWalrus()
    {
        GameObject walrus = Obj("Walrus");
        SphereCollider area = walrus.AddComponent<SphereCollider>();
        area.isTrigger = true;
        area.radius = 4f;
        SuperWalrusController controller = walrus.AddComponent<SuperWalrusController>();
        controller.Timer = Ui<Text>("Timer", walrus);
        // Its timer counts down from 30.
        controller.WalrusLifeSpan = 30f;
        return EngineHost.Prefab(walrus);
    }
}
