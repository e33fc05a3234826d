// The quest level scenes (4, 9, 10, 12, 13): the common level scene plus each level's script and
// the objects it looks up (the teacher, the trade union and walruses, the snowed-in storage, the
// random boxes, the exchange and the king's aura).
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class Levels
{
    /// <summary>Level 5 (4): the teacher sells builder training for 1500 cash and 1500 food.</summary>
    public static void Level5()
    {
        LevelScene.Build(b =>
        {
            b.Buiders = 1;
            b.Cooks = b.Fishers = b.Vendors = 2;
            b.IceHandlers = b.IceDealers = 1;
            b.Cash = b.Food = 300;
        });
        GameObject teacher = Obj("Teacher", null, new Vector3(-8f, 0f, 24f), "Teacher");
        teacher.AddComponent<SphereCollider>().radius = 2.5f;
        TeacherController controller = teacher.AddComponent<TeacherController>();
        controller.Animator = teacher.AddComponent<Animator>();
        controller.Arrow = Obj("TeacherArrow", teacher, teacher.transform.position + Vector3.forward * 3f);

        GameObject quest = Ui("Quest", MainCanvas());
        QuestUIFCController questUI = quest.AddComponent<QuestUIFCController>();
        questUI.Teacher = controller;
        questUI.QuestImage1 = QuestIcon(quest, "1", out questUI.QuestText1);
        questUI.QuestImage2 = QuestIcon(quest, "2", out questUI.QuestText2);
    }

    /// <summary>
    /// Level 4 (9): the ice dealers are stuck until the trade union gets 1000 cash; then a walrus
    /// sits at the ice dealers' cabin, and later one at the ice workshop.
    /// </summary>
    public static void Level4()
    {
        LevelScene.Build(b =>
        {
            b.Buiders = b.Cooks = b.IceHandlers = b.IceDealers = b.Fishers = b.Vendors = 2;
            b.Cash = 300;
            b.Fish = 600;
        });
        GameObject union = Obj("TradeUnion", null, new Vector3(-8f, 0f, 24f), "Chief");
        union.AddComponent<Animator>();
        union.AddComponent<SphereCollider>().radius = 2.5f;
        SuperChiefController chief = union.AddComponent<SuperChiefController>();

        LevelSystem4 level = Obj("LevelSystem").AddComponent<LevelSystem4>();
        level.chiefController = chief;
        level.Arrow = MainCanvas().transform.Find("Arrow").gameObject;
        level.QuestImage = QuestIcon(MainCanvas(), "", out level.QuestText);
        level.QuestImage.gameObject.SetActive(false);

        GameObject walrus = Obj("Walrus");
        SphereCollider area = walrus.AddComponent<SphereCollider>();
        area.isTrigger = true;
        area.radius = 4f;
        walrus.AddComponent<WalrusController>().Timer = Ui<Text>("Timer", walrus);
        level.Walrus = EngineHost.Prefab(walrus);
        // In the middle of the ice dealers' cabin, then of the ice workshop.
        level.WalrusPoint1 = Obj("WalrusPoint1", null, GameObject.Find("IC_P_02").transform.position).transform;
        level.WalrusPoint2 = Obj("WalrusPoint2", null, GameObject.Find("IW_P_02").transform.position).transform;
    }

    /// <summary>
    /// Level 7 (10): the storage snows in a phase every 45 s; the swipe strip at the bottom of the
    /// screen holds four images, 200 px apart, for the player's drag.
    /// </summary>
    public static void Level7()
    {
        LevelScene.Build(b =>
        {
            b.Buiders = b.Cooks = b.IceHandlers = b.IceDealers = b.Fishers = b.Vendors = 2;
            b.Cash = 300;
        });
        LevelSystem7 level = Obj("LevelSystem").AddComponent<LevelSystem7>();
        level.PhaseLifeSpan = 45;
        level.Arrow = MainCanvas().transform.Find("Arrow").gameObject;
        // Behind the storage's work spots.
        level.StorageBuilding = Obj("StorageBuilding", null, GameObject.Find("ST_P_02").transform.position + Vector3.back * 8f);
        level.Storage0 = Asset<Sprite>("Storage0");
        level.Storage1 = Asset<Sprite>("Storage1");
        level.Storage2 = Asset<Sprite>("Storage2");
        level.Storage3 = Asset<Sprite>("Storage3");
        level.StorageBuilding.AddComponent<SpriteRenderer>().sprite = level.Storage0;
        level.SnowParticleSystemL = Obj("SnowParticleSystemL", level.StorageBuilding).AddComponent<ParticleSystem>();
        level.SnowParticleSystemR = Obj("SnowParticleSystemR", level.StorageBuilding).AddComponent<ParticleSystem>();
        level.SnowParticleSystemL.gameObject.SetActive(false);
        level.SnowParticleSystemR.gameObject.SetActive(false);

        GameObject swipe = Ui("SwipeControl", MainCanvas());
        PlaceOnScreen(swipe, new Vector3(960f, 120f, 0f), new Vector2(900f, 200f));
        SwipeController controller = swipe.AddComponent<SwipeController>();
        swipe.AddComponent<Image>();
        swipe.AddComponent<Animator>();
        // The strip starts hidden, as its animator's first state leaves it.
        swipe.AddComponent<CanvasGroup>().alpha = 0f;
        swipe.AddComponent<SwipeControlClips>();
        GameObject[] images = new GameObject[4];
        Text[] arrows = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            images[i] = Ui("ImageObj" + (i + 1), swipe);
            images[i].AddComponent<Image>();
            PlaceOnScreen(images[i], new Vector3(660f + 200f * i, 120f, 0f), new Vector2(150f, 150f));
            arrows[i] = Ui<Text>("TextArrow" + (i + 1), images[i]);
            arrows[i].text = "▶";
        }
        controller.ImageObj1 = images[0];
        controller.ImageObj2 = images[1];
        controller.ImageObj3 = images[2];
        controller.ImageObj4 = images[3];
        controller.TextArrow1 = arrows[0];
        controller.TextArrow2 = arrows[1];
        controller.TextArrow3 = arrows[2];
        controller.TextArrow4 = arrows[3];
        level.SwipeControl = swipe;
    }

    /// <summary>Level 6 (12): a box falls every 20 s; five gears pass the quest.</summary>
    public static void Level6()
    {
        LevelScene.Build(b =>
        {
            b.Buiders = b.Cooks = b.IceHandlers = b.IceDealers = b.Fishers = b.Vendors = 2;
            b.Cash = 300;
        });
        LevelSystem6 level = Obj("LevelSystem").AddComponent<LevelSystem6>();
        level.QuestImage = QuestIcon(MainCanvas(), "", out level.QuestText);

        GameObject box = Obj("RandomBox", null, new Vector3(0f, 10f, 20f), "RandomBox");
        RandomBoxController controller = box.AddComponent<RandomBoxController>();
        controller.BoxFalling = Asset<Sprite>("BoxFalling");
        controller.BoxStanding = Asset<Sprite>("BoxStanding");
        controller.BoxOpened = Asset<Sprite>("BoxOpened");
        controller.Particles = EngineHost.Prefab(Obj("BoxParticles"));
        box.AddComponent<SpriteRenderer>().sprite = controller.BoxFalling;
        box.AddComponent<SphereCollider>().radius = 1.5f;
        level.BoxPrefab = EngineHost.Prefab(box);
    }

    /// <summary>
    /// Level 8 (13): the exchange trades 300 cash, 300 food and 300 ice for 500 ice cubes; the
    /// king walks in with his aura, which stops the workers it touches.
    /// </summary>
    public static void Level8()
    {
        LevelScene.Build(b =>
        {
            b.Buiders = b.Cooks = b.IceHandlers = b.IceDealers = b.Fishers = b.Vendors = 2;
            b.Cash = b.Food = b.Ice = 300;
        });
        GameObject exchange = Obj("InteractiveExchange", null, new Vector3(8f, 0f, 24f), "Exchange");
        exchange.AddComponent<SphereCollider>().radius = 2.5f;
        ExchangeController controller = exchange.AddComponent<ExchangeController>();
        controller.RequiredCash = controller.RequiredFood = controller.RequiredIce = 300;

        GameObject particles = Obj("RoyalParticles");
        particles.AddComponent<ParticleSystem>();
        SphereCollider aura = particles.AddComponent<SphereCollider>();
        aura.isTrigger = true;
        aura.radius = 4f;
        particles.AddComponent<KingTriggerController>();

        LevelSystem8 level = Obj("LevelSystem").AddComponent<LevelSystem8>();
        level.InteractiveExchange = exchange.transform;
        level.RoyalParticles = EngineHost.Prefab(particles);
    }

    static GameObject MainCanvas()
    {
        return GameObject.FindGameObjectWithTag("Main_Canvas");
    }

    /// <summary>A quest icon on the canvas with its "have/need" text as a child.</summary>
    static Image QuestIcon(GameObject parent, string suffix, out Text text)
    {
        Image image = Ui<Image>("QuestImage" + suffix, parent);
        text = Ui<Text>("QuestText" + suffix, image.gameObject);
        return image;
    }

    /// <summary>Puts a UI object at a screen point with a size, so the pointer can find it.</summary>
    static void PlaceOnScreen(GameObject ui, Vector3 screenPosition, Vector2 size)
    {
        ui.transform.position = screenPosition;
        ((RectTransform)ui.transform).sizeDelta = size;
    }

    /// <summary>
    /// Stands in for the swipe strip's two clips (art): "SwipeControlAppear" fades it in,
    /// "SwipeControlDisappear" out. LevelSystem7 reads the alpha to know where the strip is.
    /// </summary>
    class SwipeControlClips : MonoBehaviour
    {
        static readonly int appear = Animator.StringToHash("SwipeControlAppear");
        static readonly int disappear = Animator.StringToHash("SwipeControlDisappear");

        void LateUpdate()
        {
            Animator animator = GetComponent<Animator>();
            if (animator.PlayedStates.Count == 0)
                return;
            int state = animator.PlayedStates[animator.PlayedStates.Count - 1];
            if (state == appear)
                GetComponent<CanvasGroup>().alpha = 1f;
            else if (state == disappear)
                GetComponent<CanvasGroup>().alpha = 0f;
        }
    }
}
