// The three tutorial level scenes (2, 3, 8): the common level scene plus each tutorial's script and
// the objects it looks up.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static SceneKit;

public static partial class Levels
{
    /// <summary>
    /// Tutorial 1: one builder. Loads of 100, so the tutorial's 100/200 thresholds are single trips;
    /// no willpower loss and no secretary events while the steps are taught.
    /// </summary>
    public static void EducationalLevel1()
    {
        LevelScene.Build(b =>
        {
            b.Buiders = 1;
            b.CastleCapacity = 1000;
            b.CanCarry = 100;
            b.Ice = 0;
            b.IceCubes = 0;
            b.Fish = 100;
            b.Food = 0;
            b.Meteorites = 100;
            b.Cash = 0;
            b.WillPowerStarvation = 0;
            NoSecretaryEvents(b);
        });
        EducationalSystem1 tutorial = Obj("EducationalSystem").AddComponent<EducationalSystem1>();
        tutorial.Arrow = TutorialUi("Arrow").gameObject;
        tutorial.WorldSpaceArrow = WorldSpaceArrow();
        tutorial.FastForward = TutorialUi("FastForwardGroup/FastForward").GetComponent<Button>();
        tutorial.ConstructionProgress = TutorialUi("Header/OtherData/Progress").gameObject;
    }

    /// <summary>Tutorial 2: three cooks to retrain (Units[0..2]) and a fisher.</summary>
    public static void EducationalLevel2()
    {
        LevelScene.Build(b =>
        {
            b.Cooks = 3;
            b.Fishers = 1;
            b.CastleCapacity = 1500;
            b.CanCarry = 100;
            b.Meteorites = 0;
            b.Ice = 300;
            b.IceCubes = 300;
            b.Fish = 300;
            b.Food = 300;
            b.Cash = 300;
            NoSecretaryEvents(b);
        });
        EducationalSystem2 tutorial = Obj("EducationalSystem").AddComponent<EducationalSystem2>();
        tutorial.Arrow = TutorialUi("Arrow").gameObject;
        tutorial.WorldSpaceArrow = WorldSpaceArrow();
        tutorial.Shop = TutorialUi("ShopButton").GetComponent<Button>();
        tutorial.Shop.onClick.AddListener(tutorial.HideArrowBeforeShoppingTime);
    }

    /// <summary>
    /// Tutorial 3: the cook chief's food quest ("x/5", so 500 food, which is also what the chief takes)
    /// gates the end of the level, and three UFOs come later.
    /// </summary>
    public static void EducationalLevel3()
    {
        LevelScene.Build(b =>
        {
            b.Buiders = 2;
            b.Cooks = 2;
            b.Fishers = 2;
            b.IceHandlers = 1;
            b.IceDealers = 1;
            b.CastleCapacity = 2000;
            b.CanCarry = 100;
            b.Food = 0;
            b.Meteorites = 0;
            // Five minutes before a penguin falls asleep.
            b.WillPower = b.MaxWillPower = 300;
            NoSecretaryEvents(b);
        });

        GameObject chief = Obj("Chief", null, new Vector3(8f, 0f, 24f), "Chief");
        chief.AddComponent<Animator>();
        chief.AddComponent<SphereCollider>().radius = 2f;
        chief.AddComponent<ChiefController>().RequiredFood = 500;

        EducationalSystem3 tutorial = Obj("EducationalSystem").AddComponent<EducationalSystem3>();
        tutorial.Arrow = TutorialUi("Arrow").gameObject;
        GameObject quest = Ui("Quest", TutorialUi("").gameObject);
        tutorial.QuestText = Ui<Text>("QuestText", quest);
        tutorial.QuestImage = Ui<Image>("QuestImage", quest);
        quest.SetActive(false);
        tutorial.UFOShip0 = Ufo(0, new Vector3(-25f, 0f, 20f));
        tutorial.UFOShip1 = Ufo(1, new Vector3(25f, 0f, 20f));
        tutorial.UFOShip2 = Ufo(2, new Vector3(0f, 0f, -25f));
    }

    static GameObject Ufo(int index, Vector3 position)
    {
        GameObject ufo = Obj("UFOShip" + index, null, position);
        ufo.AddComponent<AudioSource>();
        ufo.AddComponent<NavMeshAgent>();
        UFOController controller = ufo.AddComponent<UFOController>();
        controller.ID = index;
        controller.UFOAnimator = ufo.AddComponent<Animator>();
        ufo.SetActive(false);
        return ufo;
    }

    /// <summary>The secretary's madam and beavers start after the level is over.</summary>
    static void NoSecretaryEvents(GameBalance b)
    {
        b.Event1MinStart = b.Event1MaxStart = b.Event2MinStart = b.Event2MaxStart = b.MaxGameCycles + 100;
    }

    /// <summary>The arrow put over a unit to point at it; the tutorials find it by this name.</summary>
    static GameObject WorldSpaceArrow()
    {
        return EngineHost.Prefab(Ui("ArrowCanvas"));
    }

    static Transform TutorialUi(string path)
    {
        Transform canvas = GameObject.FindGameObjectWithTag("Main_Canvas").transform;
        return path.Length == 0 ? canvas : canvas.Find(path);
    }
}
