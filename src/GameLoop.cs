/*
 * Runs one level of a worker-management game as a scene-wide singleton. Start reads the
 * GameBalance component, creates the sites, finds the UI controllers under the tagged main canvas,
 * picks a language and spawns each worker type through UpgradeSystem at its site's positions.
 * Update ticks every unit's sprite logic each frame. CustomUpdate repeats once per scaled second:
 * it advances GameCycles, offers the rewarded-video extension and starts solveUnits, which runs
 * unit AI and checks the castle. When time runs out or the castle fills, units are removed, bonus
 * cookies are scattered, and SaveAndShowResults writes Cookies and stars to GameProgress before
 * loading scene 5.
 */
using AnalyticsManager;
using LevelSystems;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Purchasing.Security;
using TMPro;
using Responses = AssistantScripts.Responses;
using Stores = Store.Stores;
using Products = Store.Products;
using AdditionalExtensionMethods;

public class GameLoop : MonoBehaviour
{
    #region Members
    
    /// <summary>
    /// When this is not 0, Start schedules ShowResultsTest every 2 seconds. That method ends the
    /// level with the stars mapped from this result; a value other than Fail, Bronze, Silver or
    /// Gold makes it return without ending anything.
    /// </summary>
    public LevelResult EndNowWith;

    /// <summary>
    /// PlayKissAnimation shows this at scale 2 for one second and then hides it again.
    /// </summary>
    public GameObject MadamKiss;

    /// <summary>
    /// DeployCookies instantiates this prefab once per bonus cookie and gives each copy's
    /// CookieController its own lifespan.
    /// </summary>
    public GameObject CookieCanvas;

    /// <summary>
    /// This object, VictoryStars and VictoryTextTMP are activated together on both end paths, but
    /// only when Completion is above 0.
    /// </summary>
    public GameObject Stars;

    public GameObject VictoryStars;

    public TextMeshProUGUI VictoryTextTMP;

    public RuntimeAnimatorController BuilderAnimatorController;

    public RuntimeAnimatorController IceHandlerAnimatorController;

    public RuntimeAnimatorController IceDealerAnimatorController;

    public RuntimeAnimatorController FisherAnimatorController;

    public RuntimeAnimatorController MeteoriteCatcherAnimatorController;

    public RuntimeAnimatorController VendorAnimatorController;

    public RuntimeAnimatorController CookAnimatorController;

    public RuntimeAnimatorController DistractingFemaleAnimatorController;

    public RuntimeAnimatorController NervousKingAnimatorController;

    /// <summary>
    /// Found through the Main_Canvas tag in Start. The dialogs, header, actions UI, fast-forward
    /// group and Secretary are looked up as named children of its transform, so a renamed or
    /// missing child makes GetComponent run on null and throw.
    /// </summary>
    internal Canvas Canvas;

    internal ConsolePanel ConsolePanel;
    
    internal ConversationDialog ConversationDialog;

    internal InfoDialogController InfoDialog;

    internal YesNoDialogController YesNoDialog;

    internal PauseDialogController PauseDialog;

    internal HeaderControllerEx HeaderControllerEx;

    internal ActionsUIController ActionsUIController;

    internal AudioController AudioController;

    internal TeacherController TeacherController;

    internal CharacterImages CharacterImages;

    /// <summary>
    /// Hidden on both end paths right before timeScale is forced to 1.
    /// </summary>
    internal GameObject FastForwardGroup;

    internal Secretary Secretary;

    /// <summary>
    /// This flag monitors "Have You Heard About Archaeology?" quest.
    /// </summary>
    internal bool Event1Finished = false;

    /// <summary>
    /// This flag monitors "Have You Heard About Lumberjacking?" quest.
    /// </summary>
    internal bool Event2Finished = false;

    internal IrritatingBeavers IrritatingBeavers;

    public Transform Logs;

    internal Transform LogsInstance;

    /// <summary>
    /// Holds every live employee; Update, solveUnits, selection and name lookup all walk this list.
    /// DestroyUnit removes a unit and also destroys its scene object.
    /// </summary>
    internal List<Employee> Units = new List<Employee>();

    internal bool InputEnabled = true;

    /// <summary>
    /// Для участия на Нидео. Сложно объяснить, просто есть и все
    /// </summary>
    internal bool DistractingFemaleSuccess = false;

    /// <summary>
    /// Counts CustomUpdate ticks, one per second of scaled time. It is compared with
    /// Balance.MaxGameCycles to end the level, and it triggers the rewarded-video offer 61 cycles
    /// before that end.
    /// </summary>
    internal int GameCycles;

    /// <summary>
    /// Refreshed to Units.Count on every step of solveUnits.
    /// </summary>
    internal int totalUnits;

    internal int totalBuilders;

    internal int totalCooks;

    internal int totalIceHandlers;

    internal int totalIceDealers;

    internal int totalFishers;

    internal int totalMeteoriteCatchers;

    internal int totalVendors;

    /// <summary>
    /// Loaded from GameProgress in Start and raised by CollectCookie. SaveAndShowResults and
    /// ShowResultsTest write it back when progress data exists.
    /// </summary>
    internal int Cookies;

    /// <summary>
    /// InitiateEvent1 spawns its unit only while this is 0.
    /// </summary>
    internal int totalOthers;

    internal int GlobalID;
    
    #region Sites

    /// <summary>
    /// The level ends when Prebuilt reaches Balance.CastleCapacity. The star count comes from
    /// comparing Prebuilt / 100 with the header's thresholds.
    /// </summary>
    internal Castle Castle;

    internal Storage Storage;

    /// <summary>
    /// Each site is built from a tag string. Start uses its Positions as spawn points, and
    /// DrawSpheres reads the same Positions.
    /// </summary>
    internal Site IceWorshop;

    internal Site FishersCabin;

    internal Site IceDealersCabin;

    internal Site MeteoriteCatchersCabin;

    internal Site VendorsCabin;

    internal Site CookShop;

    #endregion

    #region temp variables

    /// <summary>
    /// Нужен для того, чтобы швички правильно работали и идеально скейлились под телефончик
    /// </summary>
    private Vector2 pivotPoint = new Vector2(0, (float)Screen.height);

    private Vector2 scale;
    private string[] mlString = new string[] { "" };

    #endregion

    /// <summary>
    /// In Add and Educate, its show*Dialog flags decide whether opening a dialog pauses or resumes
    /// the game.
    /// </summary>
    private TempGUI tempGUI;

    /// <summary>
    /// Creates units through AddUnit and tracks per-type counts. DestroyUnit and Load call
    /// RemoveUnitCount to keep those counts matched to Units.
    /// </summary>
    internal UpgradeSystem UpgradeSystem;

    /// <summary>
    /// Управляет ActionsUI
    /// </summary>
    internal SortedDictionary<int, List<GameActions>> ActionsSchedule = new SortedDictionary<int, List<GameActions>>();

    /// <summary>
    /// Its language is set in Start; GetStringEx then returns dialog text by key in that language.
    /// </summary>
    internal MultiLang ML;

    public Camera MainCamera;

    #region FPS

    /// <summary>
    /// Set by updateFPS to the average of the values in fpsArray.
    /// </summary>
    internal int FPS;

    /// <summary>
    /// Each frame, Update passes 1 / unscaledDeltaTime to ShiftAppend, so the readings ignore
    /// timeScale; a frame of 0.02 real seconds contributes 50.
    /// </summary>
    private float[] fpsArray = new float[100];

    private Text fpsText;

    /// <summary>
    /// Passed to solveUnits as the divisor that sets how many units are handled per frame.
    /// </summary>
    private int minFPS = 25;

    #endregion

    /// <summary>
    /// Mirrors the unit whose SpriteHandler.Selected flag is set. It is always updated together
    /// with HeaderControllerEx.UpdateSelectionData.
    /// </summary>
    internal Employee SelectedEmployee;
    
    /// <summary>
    /// Used for checking if user is trying to instantly kill someone OR he actually is trying to block the whole game with the prompt
    /// </summary>
    internal bool OutForBlood;
    
    /// <summary>
    /// Used for checking if we need to return a state of speed.
    /// </summary>
    internal bool OnStimulants;

    internal bool CanGiveCandy = true;

    internal bool CanGiveCoffee = true;

    internal bool CanKiss = true;

    internal bool CanYell = true;

    internal bool UnitsCanBeSelected = true;
    
    /// <summary>
    /// Starts true; Start sets it false when the active scene's build index is 4.
    /// </summary>
    internal bool QuestPassed = true;

    internal bool ConditionPassed = true;

    /// <summary>
    /// This class only ever clears it. When it is true, the next CustomUpdate clears it, adds 61
    /// cycles to MaxGameCycles and shows a confirmation.
    /// </summary>
    internal bool RewardedSuccess;

    /// <summary>
    /// CustomUpdate offers the rewarded video only while this is false.
    /// </summary>
    internal bool RewardedVideoShown;

    internal System.Type AcceptableSelectionType;

    #region singleton

    /// <summary>
    /// Awake assigns this only when it is null. Unity's overloaded null check also reports a
    /// destroyed instance as null, so a reloaded scene's GameLoop replaces the old one.
    /// </summary>
    public static GameLoop Instance
    {
        get
        {
            return gameLoopInstance;
        }
    }

    private static GameLoop gameLoopInstance;

    #endregion

    #endregion

    private void Awake()
    {
        if (gameLoopInstance == null)
        {
            gameLoopInstance = this;
        }
    }

    internal System.Random Random;

    /// <summary>
    /// This GameBalance component on the same object supplies the base speed, the cycle limit,
    /// starting stock, castle size and per-type unit counts.
    /// </summary>
    internal GameBalance Balance;
    
    /// <summary>
    /// Star count from 0 to 3. GetCurrentCompletion and SaveAndShowResults recompute it, and
    /// ShowResultsTest sets it directly.
    /// </summary>
    internal int Completion = 0;
    
    /// <summary>
    /// In scenes 8 and 12, this must be true for a full castle to end the level and for any star to
    /// count.
    /// </summary>
    internal bool Tutorial2QuestPassed;
    
    internal bool Paused;

    /// <summary>
    /// When true, solveUnits skips the full-castle end branch.
    /// </summary>
    internal bool ScoreSaved;

    internal float LMBDownTimer;

    internal CameraPan CameraPan;

    internal GameObject PX3;

    internal PXController PXController;

    /// <summary>
    /// The steps depend on their order. Balance must be read before timeScale and stock are set.
    /// Castle and the sites must exist before units are placed at their Positions. CustomUpdate is
    /// scheduled last, after every reference it uses has been assigned.
    /// </summary>
    private void Start()
    {
        // Frees assets left unreferenced by the previous scene.
        Resources.UnloadUnusedAssets();
        // On start, грузим дату, если она есть
        ApplicationModel.LastLoadedGameLevel = (GameLevels)SceneManager.GetActiveScene().buildIndex;

        Balance = gameObject.GetComponent<GameBalance>();
        
        // Pause, resume and the speed-up methods all return to this GameSpeed value.
        Time.timeScale = Balance.GameSpeed;
        Random = new System.Random();

        // Обновление монет, чтобы не затиралось нажатием на покупку
        if (GameProgress.Instance.Load())
        {
            // If Load fails, Cookies keeps its default of 0.
            Cookies = GameProgress.Instance.Data.Cookies;
        }

        // Применение КомплитМодов для Юзера
        Balance.Event1Start = UnityEngine.Random.Range(Balance.Event1MinStart, Balance.Event1MaxStart);
        Balance.Event2Start = UnityEngine.Random.Range(Balance.Event2MinStart, Balance.Event2MaxStart);

        RewardedSuccess = false;
        RewardedVideoShown = false;

        //Тут указывается имя тега для каждого Instance'а Сайта
        Castle = new Castle("CM_P");
        Storage = new Storage("ST_P");

        IceWorshop = new Site("IW_P");
        FishersCabin = new Site("FC_P");
        IceDealersCabin = new Site("IC_P");
        MeteoriteCatchersCabin = new Site("MC_P");
        VendorsCabin = new Site("VC_P");
        CookShop = new Site("CS_P");

        // Применение заданий кол-ва из GameBalance
        Storage.Ice = Balance.Ice;
        Storage.IceCubes = Balance.IceCubes;
        Storage.Fish = Balance.Fish;
        Storage.Meteorites = Balance.Meteorites;
        Storage.Cash = Balance.Cash;
        Storage.Food = Balance.Food;

        // Capacity is the prebuilt amount that ends the level; see the check in solveUnits.
        Castle.Capacity = Balance.CastleCapacity;
        Castle.Prebuilt = Balance.CastlePrebuilt;

        // Важное значение, останавливает АФК-спячку
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Всякие служебные расчёты
        Canvas = GameObject.FindGameObjectWithTag("Main_Canvas").GetComponent<Canvas>();

        ConsolePanel = Canvas.transform.Find("ConsolePanel").GetComponent<ConsolePanel>();
        ConversationDialog = Canvas.transform.Find("ConversationDialog").GetComponent<ConversationDialog>();

        InfoDialog = Canvas.transform.Find("InfoDialog").GetComponent<InfoDialogController>();
        YesNoDialog = Canvas.transform.Find("YesNoDialog").GetComponent<YesNoDialogController>();
        PauseDialog = Canvas.transform.Find("PauseDialog").GetComponent<PauseDialogController>();

        HeaderControllerEx = Canvas.transform.Find("Header").GetComponent<HeaderControllerEx>();
        ActionsUIController = Canvas.transform.Find("ActionsUI").GetComponent<ActionsUIController>();

        // PX3 is required: it is used at once. The Teacher lookup below is optional by contrast.
        PX3 = GameObject.FindGameObjectWithTag("PX3");
        PXController = PX3.GetComponent<PXController>();

        CharacterImages = gameObject.GetComponent<CharacterImages>();

        FastForwardGroup = Canvas.transform.Find("FastForwardGroup").gameObject;

        ML = new MultiLang();

        string systemLang;

        // A stored language key wins. Otherwise the device language maps to one of five
        // translations, and anything else, Unknown included, falls back to English. The fallback
        // is not written to PlayerPrefs, so it is worked out again on each Start.
        if (!PlayerPrefs.HasKey("language"))
        {
            print("Ошибка, в настройках нет строки language. Переключаю на дефолтный язык системы");
            SystemLanguage systemLanguage = Application.systemLanguage;
            print("Дефолтный язык системы: " + systemLanguage);

            switch (systemLanguage)
            {
                case SystemLanguage.English:
                    print("Есть перевод на English. Переключаю на него.");
                    systemLang = "English";
                    break;
                case SystemLanguage.French:
                    print("Есть перевод на French. Переключаю на него.");
                    systemLang = "French";
                    break;
                case SystemLanguage.German:
                    print("Есть перевод на German. Переключаю на него.");
                    systemLang = "German";
                    break;
                case SystemLanguage.Russian:
                    print("Есть перевод на Russian. Переключаю на него.");
                    systemLang = "Russian";
                    break;
                case SystemLanguage.Spanish:
                    print("Есть перевод на Spanish. Переключаю на него.");
                    systemLang = "Spanish";
                    break;
                case SystemLanguage.Unknown:
                    print("Дефолтный язык системы - Unknown. Переключаю на английский.");
                    systemLang = "English";
                    break;
                default:
                    print("default в языковом свиче. Переключаю на английский.");
                    systemLang = "English";
                    break;
            }
        }
        else
            systemLang = PlayerPrefs.GetString("language");

        ML.SetLanguage(systemLang);

        AudioController = gameObject.GetComponent<AudioController>();

        // TeacherController stays null in scenes without a Teacher-tagged object.
        GameObject teacher = GameObject.FindGameObjectWithTag("Teacher");
        if (teacher != null)
            TeacherController = teacher.GetComponent<TeacherController>();

        // Scene 4 starts with its quest not passed; every other scene keeps QuestPassed at true.
        if (SceneManager.GetActiveScene().buildIndex == 4)
            QuestPassed = false;

        Secretary = Canvas.transform.Find("Secretary").GetComponent<Secretary>();

        scale = new Vector2(PlatformSpecific.GUIScale, PlatformSpecific.GUIScale);

        // Replaces the inspector-assigned MainCamera with the Camera on this object, or with null
        // if there is none.
        MainCamera = transform.GetComponent<Camera>();
        CameraPan = GetComponent<CameraPan>();
        tempGUI = transform.GetComponent<TempGUI>();
        UpgradeSystem = transform.GetComponent<UpgradeSystem>();

        // Инициация юйнитов на сцене в соответствии с таблицей уровня
        for (int i = 0; i < Balance.Buiders; i++)
            UpgradeSystem.AddUnit(typeof(Builder), Castle.Positions[i].ToVector3());

        for (int j = 0; j < Balance.Cooks; j++)
            UpgradeSystem.AddUnit(typeof(Cook), CookShop.Positions[j].ToVector3());

        // Мастерская Льда
        for (int k = 0; k < Balance.IceHandlers; k++)
            UpgradeSystem.AddUnit(typeof(IceHandler), IceWorshop.Positions[k].ToVector3());

        // Склад Льда
        for (int k = 0; k < Balance.IceDealers; k++)
            UpgradeSystem.AddUnit(typeof(IceDealer), IceDealersCabin.Positions[k].ToVector3());

        // Хижина Рыбака
        for (int l = 0; l < Balance.Fishers; l++)
            UpgradeSystem.AddUnit(typeof(Fisher), FishersCabin.Positions[l].ToVector3());

        // Хижина Метеоритщика
        for (int m = 0; m < Balance.MeteoriteCatchers; m++)
            UpgradeSystem.AddUnit(typeof(MeteoriteCatcher), MeteoriteCatchersCabin.Positions[m].ToVector3());

        // Хижина Торгаша
        for (int n = 0; n < Balance.Vendors; n++)
            UpgradeSystem.AddUnit(typeof(Vendor), VendorsCabin.Positions[n].ToVector3());

        // TEST
        if (EndNowWith != 0)
            InvokeRepeating("ShowResultsTest", 2f, 2f);

        // Служба Драматургии
        InvokeRepeating("CustomUpdate", 1f, 1f);
    }

    /// <summary>
    /// Рисует маркеры точек спавна разглядывать в Editor'e, когда игрок запущен
    /// </summary>
    /// <param name="site">Сайт, к-й нужо отобразить</param>
    private void DrawSpheres(Site site)
    {
        if (site != null)
        {
            int j = site.Positions.Length;

            while (j-- > 0)
                // Подсветка занятых и свободных точек разными цветами
                if (site.Positions[j] != null)
                {
                    if (site.Positions[j].Occupied)
                        Gizmos.color = Color.red;
                    else
                        Gizmos.color = Color.yellow;

                    Gizmos.DrawSphere(site.Positions[j].ToVector3(), 1f);
                }
        }
    }

    /// <summary>
    /// Draw beauty
    /// </summary>
    private void OnDrawGizmos()
    {
        DrawSpheres(Castle);
        DrawSpheres(Storage);
        DrawSpheres(IceWorshop);
        DrawSpheres(FishersCabin);
        DrawSpheres(IceDealersCabin);
        DrawSpheres(MeteoriteCatchersCabin);
        DrawSpheres(VendorsCabin);
        DrawSpheres(CookShop);
    }

    public void LoadMainScene()
    {
    }

    /// <summary>
    /// Starts PlayKissAnimation as a coroutine of this MonoBehaviour; it stops early if this object
    /// is disabled or destroyed.
    /// </summary>
    public void PlayKissAnimationCoroutine()
    {
        MadamKiss.transform.localScale = new Vector3(2, 2, 2);
        StartCoroutine(PlayKissAnimation());
    }

    // Я не знаю нафига я создаю методы. А, может для того чтобы использовать Corotine
    public IEnumerator PlayKissAnimation()
    {
        MadamKiss.transform.localScale = new Vector3(2, 2, 2);
        MadamKiss.SetActive(true);
        MadamKiss.transform.localScale = new Vector3(2, 2, 2);
        yield return new WaitForSeconds(1f);
        MadamKiss.SetActive(false);
    }

    /// <summary>
    /// Sets timeScale to 0 and loads the shop scene additively, which keeps this level loaded
    /// underneath. The 50-pixel drag threshold makes small finger movements in the shop count as
    /// taps. Nothing here restores timeScale or the threshold.
    /// </summary>
    public void LoadEncycloshopAdditive()
    {
        Time.timeScale = 0f;
        EventSystem.current.pixelDragThreshold = 50;
        SceneManager.LoadScene("EncycloShop", LoadSceneMode.Additive);
    }


    /// <summary>
    /// Every frame, each unit's sprite behaviour gets a ManagedUpdate call, and its wandering AI
    /// gets one only while that component is enabled.
    /// </summary>
    private void Update()
    {
        fpsArray.ShiftAppend(1 / Time.unscaledDeltaTime);

        for (int i = 0; i < Units.Count; i++)
        {
            Units[i].SpriteHandler.SpriteBehaviour.ManagedUpdate();

            if (Units[i].SpriteHandler.WanderingAI.enabled)
                Units[i].SpriteHandler.WanderingAI.ManagedUpdate();
        }
        
        // The effects UI refreshes every frame, but only outside training mode and while its
        // object is active.
        if(!ActionsUIController.TrainingMode && ActionsUIController.EffectsController.gameObject.activeSelf)
            ActionsUIController.EffectsController.UpdateEffectsUI();

    }

    /// <summary>
    /// Обновление данных о кадровой скорости  (сколько кадров в секунду получается при игре)
    /// </summary>
    private void updateFPS()
    {
        FPS = (int)fpsArray.AverageEx();

        fpsText.text = FPS + "\n" + GameCycles + "/" + Balance.MaxGameCycles + "\nUnits: " + CountGenericUnits();
    }

    /// <summary>
    /// Управление событиями и диалогами, вроде бы
    /// </summary>
    private void CustomUpdate()
    {
        // The offer is made only on the tick where GameCycles equals MaxGameCycles - 61 and a
        // rewarded video is loaded. With MaxGameCycles 300 that is cycle 239; if no video is
        // loaded on that exact tick, no offer follows until the limit changes.
        if (!RewardedVideoShown && GameCycles == Balance.MaxGameCycles - 61 &&
            AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            // The yes handler freezes time and asks AdManager to show the video for the current
            // build index. The payoff comes once RewardedSuccess turns true.
            YesNoDialog.Show(Characters.Secretary, ML.GetStringEx("Common_SECRETARY"),
                ML.GetStringEx("Common_ShowRewarded"),
                ML.GetStringEx("Common_ShowRewarded_No"), true, () =>
                {
                    Time.timeScale = 0f;
                    AdManager.Instance.ShowRewarded(SceneManager.GetActiveScene().buildIndex);
                });
        }

        if (RewardedSuccess)
        {
            RewardedSuccess = false;
            // With MaxGameCycles 300 and the offer at cycle 239, the limit becomes 361, which
            // leaves about 122 cycles to play.
            Balance.MaxGameCycles = Balance.MaxGameCycles + 61;
            HeaderControllerEx.UpdateStats();
            InfoDialog.Show(ML.GetStringEx("Common_SECRETARY"), ML.GetStringEx("Common_ShowRewarded_Success"), ML.GetStringEx("Common_OK"), true, null);
        }

        // Когда истекло время...
        if (GameCycles == Balance.MaxGameCycles)
        {
            // Super Level Exception
            if (SceneManager.GetActiveScene().buildIndex == 14)
            {
                int min, sec;
                int time = GameCycles; 

                min = time / 60;
                sec = time - min * 60;
                
                // In scene 14 the time-out goes to SuperLevelController and CustomUpdate is not
                // cancelled. GameCycles then moves past MaxGameCycles, so this equality check does
                // not match again.
                SuperLevelController.Instance.GameOver();
            }
            // Standard Levels
            else
            {
                // Cancelling stops later ticks, so this end path runs once. The current tick still
                // finishes the steps below, including Secretary, game actions and a final
                // solveUnits pass.
                CancelInvoke("CustomUpdate");

                // Отключаем возможность двигать камеру
                CameraPan.enabled = false;

                // The increment at the end of this tick undoes the decrement, so the counter
                // finishes at MaxGameCycles.
                GameCycles--; // Чтобы левел поинт не окуривался за пределы Level Score

                // The arrow is looked up by object name; GameObject.Find only returns active
                // objects, and returns null when none match.
                GameObject supposedArrow = GameObject.Find("Arrow");
                if (supposedArrow != null)
                    Destroy(supposedArrow);

                FastForwardGroup.SetActive(false);

                // Clears any fast-forward or slowed time before the bonus cookies spawn.
                Time.timeScale = 1f;

                // Подсчет сыры
                GetCurrentCompletion();
                
                // Вычисляем кол-во задействованных звезд.
                var entitledStars = 0;
                
                // Если файл с прогрессом присутствует...
                if (GameProgress.Instance.Data != null)
                {
                    // Если заработанных звезд больше чем в сохранении - записать
                    if (GameProgress.Instance.Data.GetLevelDataByGameLevel(
                            (GameLevels)SceneManager.GetActiveScene().buildIndex).Completion < Completion)
                    {
                        // Cookies are earned only for improving on the saved result. Saved 1 star
                        // and now 3 gives 2 stars, which becomes 10 cookies below; an equal or
                        // worse result gives 0. If Data is null, entitledStars stays 0.
                        entitledStars = Completion - GameProgress.Instance.Data
                            .GetLevelDataByGameLevel((GameLevels)SceneManager.GetActiveScene().buildIndex).Completion;
                    }
                    
                    // Иначе не нужно обновлять
                    else
                        entitledStars = 0;
                }
                
                // Lifespans start at 2 and grow by 0.25 per cookie, so 10 cookies live 2, 2.25 and
                // so on up to 4.25.
                DeployCookies(entitledStars * 5, 2f, .25f);
                
                // With at least one star, the victory visuals show and the level ends later:
                // either from CollectCookie once no Cookie-tagged object remains, or from
                // DeployCookies' 10-second repeat when no cookies were owed. With no stars,
                // results are saved at once.
                if (Completion > 0)
                {
                    Stars.SetActive(true);
                    VictoryStars.SetActive(true);
                    VictoryTextTMP.gameObject.SetActive(true);
                    VictoryTextTMP.text = ML.GetStringEx("Victory");
                }
                else
                {
                    SaveAndShowResults();
                }
            }
        }

        // Secretary and the scheduled game actions tick once per cycle, after the end checks.
        Secretary.ManagedUpdate();
        
        GameActionsManager.UpdateAndExecute();

        // A new pass starts every tick whether or not the previous one has finished. Each pass
        // spreads its units over frames, as solveUnits describes.
        StartCoroutine(solveUnits(minFPS));

        GameCycles++;
    }

    /// <summary>
    /// Убирает всех юнитов и раскидывает печеньки по карте
    /// </summary>
    public void DeployCookies(int cookies, float primaryLifeSpan, float lifeSpanIncrement)
    {
        ClearSelection();

        for (int i = Units.Count - 1; i >= 0; i--)
            DestroyUnit(Units[i], true);
        
        // With no cookies spawned, CollectCookie cannot end the level, so SaveAndShowResults is
        // scheduled after 10 seconds of scaled time instead.
        if (cookies == 0)
            InvokeRepeating("SaveAndShowResults", 10f, 10f);
        
        for (int i = cookies - 1; i >= 0; i--)
        {
            GameObject cookie = Instantiate(CookieCanvas);
            CookieController cookieController = cookie.GetComponent<CookieController>();

            cookieController.LifeSpan = primaryLifeSpan;
            primaryLifeSpan += lifeSpanIncrement;

            // Четкие координаты положения печенек (и нахождения на трехмерной сетке)
            cookie.transform.position = GetRandomSampledPointInSquareXZ(Vector3.zero, CameraPan.mapX, CameraPan.mapY, 200);
        }
    }

    /// <summary>
    /// Adds one to Cookies, refreshes the header and ends the level once no Cookie-tagged object is
    /// left.
    /// </summary>
    public void CollectCookie(GameObject cookie)
    {
        // Начисление печеньки на счетчик крошек
        Cookies++;
        HeaderControllerEx.UpdateStats();
        
        Destroy(cookie);
        // Destroy only takes effect at the end of the frame, so the collected cookie is untagged
        // to drop it from the count at once, also when several are collected in one frame.
        cookie.tag = "Untagged";
        
        // FindGameObjectsWithTag returns an empty array when nothing matches. The Cookie tag must
        // be defined in the project, or the call throws.
        GameObject[] leftCookies = GameObject.FindGameObjectsWithTag("Cookie");

        // Смерть уровня по сбору печенек
        if (leftCookies != null)
        {
            // A count of 0 means this was the last cookie.
            if (leftCookies.Length == 0)
            {
                SaveAndShowResults();
            }
        }
    }

    // Источник: http://codereview.stackexchange.com/questions/86424/generate-a-random-position-on-a-navmesh
    private Vector3 GetRandomSampledPointInSquareXZ(Vector3 center, float sizeX, float sizeZ, int maxPosCalcAttempts)
    {
        Vector3 result = Vector3.zero;
        bool positionFound = false;
        int calcAttempts = 0;
        // The loop also continues when the snapped result is exactly Vector3.zero, which keeps
        // zero meaning failure.
        while (result == Vector3.zero || !positionFound)
        {
            result = center + new Vector3(
                         (UnityEngine.Random.value - 0.5f) * (sizeX - 4),
                         0.09f,
                         (UnityEngine.Random.value - 0.5f) * (sizeZ - 4));

            NavMeshHit hit;
            positionFound = NavMesh.SamplePosition(
                                     result, out hit, 3f, 1);
            if (positionFound)
            {
                result = hit.position;
                result += Vector3.forward * 2f;
            }

            calcAttempts++;
            if (calcAttempts == maxPosCalcAttempts)
            {
                result = Vector3.zero;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Runs AI for every unit, removes units left with no task, refreshes their status display and
    /// ends the level on a full castle. It yields a frame after each batch so that large unit
    /// counts spread over frames.
    /// </summary>
    private IEnumerator solveUnits(int maxAmmount)
    {
        int solved = 0;
        {
            int v = Units.Count;

            // Batch size is count / maxAmmount rounded up when count exceeds it, and 1 otherwise.
            // For example, 60 units with 25 gives 2 + 1 = 3 per frame, about 20 frames; 10 units
            // go 1 per frame over 10 frames. The loop itself reads the live Units.Count.
            int ammount = v > maxAmmount ? v / maxAmmount + (v % maxAmmount > 0 ? 1 : 0) : 1;

            for (v = 0; v < Units.Count; v++)
            {
                // AI runs before the task check, so a unit whose AI sets Task to None is removed
                // in the same pass.
                Units[v].AI();

                // If unit has SpriteHandler component and the component itself exists...
                if (Units[v].SpriteHandler != null)
                {
                    // No task - no unit.
                    if (Units[v].Task == Tasks.None)
                    {
                        // Passing true also decrements the type count in UpgradeSystem.
                        DestroyUnit(Units[v], true);
                    }
                    else
                    {
                        // Отображаем звездочки и Fury на Юните
                        if (!(Units[v] is DistractingFemale) && !(Units[v] is NervousKing))
                        {
                            // DistractingFemale and NervousKing get no stars, fury or status
                            // image; every other unit's display is refreshed right after its AI
                            // runs.
                            Units[v].SpriteHandler.SetStarsAndFury(Units[v].Stars, Units[v].Fury);

                            UnitStatusManager.ShowStatusImage(Units[v]);
                        }

                        // Сбрасываем флаг тача для того, чтобы новые действия инициировать только по новому тачу
                        Units[v].SpriteHandler.Touched = false;
                    }
                }

                totalUnits = Units.Count;

                // Когда построен замок - окончание игры
                if (Castle.Prebuilt >= Balance.CastleCapacity && !ScoreSaved)
                {
                    // Super Level Exception
                    if (SceneManager.GetActiveScene().buildIndex == 14)
                    {
                        int min, sec;
                        int time = GameCycles;

                        // GameCycles counts scaled seconds: 125 gives min 2 and sec 5, which D2
                        // formats as 2:05.
                        min = time / 60;
                        sec = time - min * 60;

                        GameDataSerialization.Instance.SaveScore();
                        ConsolePanel.Show("Time " + min + ":" + sec.ToString("D2") + "\nPoints " + SuperLevelController.Instance.BonusPoints);
                    }
                    // Standard Levels
                    else
                    {
                        // Если квест мы прошли, то уровень можно завершать.
                        var canEndLevel = true;
                        // In scenes 8 and 12, a full castle ends the level only once
                        // Tutorial2QuestPassed is set.
                        if (SceneManager.GetActiveScene().buildIndex == 8 ||
                            SceneManager.GetActiveScene().buildIndex == 12)
                        {
                            canEndLevel = Tutorial2QuestPassed;
                        }

                        // Если условия выполняются...
                        if (canEndLevel)
                        {
                            // From here the steps follow the time-out path in CustomUpdate, except
                            // that the score is saved first and GameCycles is left unchanged.
                            GameDataSerialization.Instance.SaveScore();
                            CancelInvoke("CustomUpdate");

                            // Отключаем возможность двигать камеру
                            CameraPan.enabled = false;


                            GameObject supposedArrow = GameObject.Find("Arrow");
                            if (supposedArrow != null)
                                Destroy(supposedArrow);

                            FastForwardGroup.SetActive(false);

                            Time.timeScale = 1f;

                            // Подсчет сыры
                            GetCurrentCompletion();
                    
                            
                            // Вычисляем кол-во задействованных звезд.
                            var entitledStars = 0;
                            
                            // Если файл с прогрессом присутствует...
                            if (GameProgress.Instance.Data != null)
                            {
                                // Если заработанных звезд больше чем в сохранении - записать
                                if (GameProgress.Instance.Data.GetLevelDataByGameLevel(
                                        (GameLevels)SceneManager.GetActiveScene().buildIndex).Completion < Completion)
                                {
                                    entitledStars = Completion - GameProgress.Instance.Data
                                        .GetLevelDataByGameLevel((GameLevels)SceneManager.GetActiveScene().buildIndex).Completion;
                                }
                        
                                // Иначе не нужно обновлять
                                else
                                    entitledStars = 0;
                            }
                            
                            DeployCookies(entitledStars * 5, 2f, .25f);

                            if (Completion > 0)
                            {
                                Stars.SetActive(true);
                                VictoryStars.SetActive(true);
                                VictoryTextTMP.gameObject.SetActive(true);
                                VictoryTextTMP.text = ML.GetStringEx("Victory");
                            }
                            else
                            {
                                SaveAndShowResults();
                            }

                            // DeployCookies has already emptied Units, so the loop ends after this
                            // frame.
                            yield return null;
                        }
                    }
                }

                solved++;
                // After each full batch, the counter resets and the coroutine waits one frame.
                if (solved == ammount)
                {
                    solved = 0;
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Метод позволяет увидеть сколько звёзд конца года мы получим по цыферкам прогресса строительства, но не меняет сохранения.
    /// </summary>
    public int GetCurrentCompletion()
    {
        bool CanEndLevel = true;

        Completion = 0;

        // На уровне 1.02 игрок должен выполнить задание убрать бобров
        if (SceneManager.GetActiveScene().buildIndex == 8 ||
           SceneManager.GetActiveScene().buildIndex == 12)
        {
            CanEndLevel = Tutorial2QuestPassed;
        }

        if (CanEndLevel && ((Castle.Prebuilt / 100) >= (HeaderControllerEx.Done50)) &&
            ((Castle.Prebuilt / 100) < (HeaderControllerEx.Done75)))
            Completion = 1;
        else if (CanEndLevel && ((Castle.Prebuilt / 100) >= (HeaderControllerEx.Done75)) &&
                 ((Castle.Prebuilt / 100) < (HeaderControllerEx.Done100)))
            Completion = 2;
        else if (CanEndLevel && ((Castle.Prebuilt / 100) >= HeaderControllerEx.Done100))
            Completion = 3;

        return Completion;
    }

    /// <summary>
    /// Подсчитывает звёзды по прогрессу строительства, сохраняет прогресс и возвращает на карту уровней.
    /// </summary>
    public void SaveAndShowResults()
    {
        bool CanEndLevel = true;
        
        Completion = 0;

        // На уровне 1.02 игрок должен выполнить задание убрать бобров
        if (SceneManager.GetActiveScene().buildIndex == 8 ||
           SceneManager.GetActiveScene().buildIndex == 12)
        {
            CanEndLevel = Tutorial2QuestPassed;
        }

        if (CanEndLevel && ((Castle.Prebuilt / 100) >= (HeaderControllerEx.Done50)) &&
            ((Castle.Prebuilt / 100) < (HeaderControllerEx.Done75)))
            Completion = 1;
        else if (CanEndLevel && ((Castle.Prebuilt / 100) >= (HeaderControllerEx.Done75)) &&
                 ((Castle.Prebuilt / 100) < (HeaderControllerEx.Done100)))
            Completion = 2;
        else if (CanEndLevel && ((Castle.Prebuilt / 100) >= HeaderControllerEx.Done100))
            Completion = 3;

        AnalController.Instance.LevelEnded();

        // Если файл с прогрессом присутствует...
        if (GameProgress.Instance.Data != null)
        {
            // Запись кукис
            GameProgress.Instance.Data.Cookies = Cookies;

            // Запись прогресса в текущий уровень
            GameProgress.Instance.Data.SetLevelData((GameLevels)SceneManager.GetActiveScene().buildIndex, Completion);

            // Сохранение данных
            GameProgress.Instance.Save();
        }

        SceneManager.LoadScene(5);
    }

    /// <summary>
    /// Метод позволяет "проиграть" для тестирования. 
    /// </summary>
    public void ShowResultsTest()
    {
        switch (EndNowWith)
        {
            case LevelResult.Fail:
                Completion = 0;
                break;
            case LevelResult.Bronze:
                Completion = 1;
                break;
            case LevelResult.Silver:
                Completion = 2;
                break;
            case LevelResult.Gold:
                Completion = 3;
                break;
            default:
                return;
        }
        
        int cycles = GameCycles;
        AnalController.Instance.LevelEnded();

        // Если файл с прогрессом присутствует...
        if (GameProgress.Instance.Data != null)
        {
            // Запись кукис
            GameProgress.Instance.Data.Cookies = Cookies;

            // Запись прогресса
            GameProgress.Instance.Data.SetLevelData((GameLevels)SceneManager.GetActiveScene().buildIndex, Completion, true);

            // Сохранение данных
            Debug.Log("Game Saved: " + GameProgress.Instance.Save());

            Debug.Log((GameLevels)SceneManager.GetActiveScene().buildIndex);
        }

        SceneManager.LoadScene(5);
    }
    
    /// <summary>
    /// Outside scene 0, reports the quit and loads scene 1. In scene 0 it calls Application.Quit,
    /// which does nothing in the editor.
    /// </summary>
    public void Quit()
    {
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            AnalController.Instance.LevelQuit();

            SceneManager.LoadScene(1);
        }
        else
        {
            Application.Quit();
        }
    }

    public void DeleteScores()
    {
        GameDataSerialization.Instance.DeleteScoreboard();
    }

    /// <summary>
    /// Reloads the active scene by build index, so level state starts over in Start. Time.timeScale
    /// is static and survives the reload until Start sets it from Balance.GameSpeed.
    /// </summary>
    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Destroys the unit's scene object, decrements its type count in UpgradeSystem when
    /// decrementCount is true, and removes it from Units.
    /// </summary>
    public void DestroyUnit(Employee unit, bool decrementCount)
    {
        Destroy(unit.SpriteHandler.UnitObj);

        if (decrementCount)
        {
            UpgradeSystem.RemoveUnitCount(unit.GetType());
        }

        Units.Remove(unit);
    }

    /// <summary>
    /// Counts units other than DistractingFemale and NervousKing, the same two types solveUnits
    /// leaves out of the star display.
    /// </summary>
    public int CountGenericUnits()
    {
        int count = 0;
        int i = Units.Count;

        while (i-- > 0)
        {
            if (!(Units[i] is DistractingFemale) && !(Units[i] is NervousKing))
                count++;
        }

        return count;
    }

    /// <summary>
    /// Scans from the end, so if several units are flagged Selected, the one latest in Units wins.
    /// The result, null included, is cached in SelectedEmployee and the header is refreshed.
    /// </summary>
    public Employee GetSelectedEmployee()
    {
        int i = Units.Count;

        while (i-- > 0)
        {
            if (Units[i].SpriteHandler.Selected)
            {
                SelectedEmployee = Units[i];
                HeaderControllerEx.UpdateSelectionData();

                return Units[i];
            }
        }

        SelectedEmployee = null;
        HeaderControllerEx.UpdateSelectionData();
        return null;
    }

    /// <summary>
    /// Returns the last unit in Units whose SpriteHandler.Name is equal to employeeName using
    /// ordinal string comparison, or null if none matches.
    /// </summary>
    public Employee GetEmployeeByName(string employeeName)
    {
        int i = Units.Count;

        while (i-- > 0)
        {
            if (Units[i].SpriteHandler.Name == employeeName)
            {
                return Units[i];
            }
        }

        return null;
    }

    // Состояние когда никого не выбрисс
    public void ClearSelection()
    {
        int i = Units.Count;

        while (i-- > 0)
        {
            Units[i].SpriteHandler.Selected = false;
        }

        SelectedEmployee = null;
        HeaderControllerEx.UpdateSelectionData();
        ActionsUIController.ManagedUpdate();
    }

    /// <summary>
    /// Allows a single selection: ClearSelection runs first, so the header and actions UI update
    /// twice per call. A null employee throws after the clearing step.
    /// </summary>
    public void SelectEmployee(Employee employee)
    {
        ClearSelection();
        employee.SpriteHandler.Selected = true;
        
        SelectedEmployee = employee;
        HeaderControllerEx.UpdateSelectionData();
        ActionsUIController.ManagedUpdate();
    }

    /// <summary>
    /// The coroutine is stored so SubtleResume can stop it; a Resume called mid-ramp halts the
    /// slowdown and ramps up from the current timeScale.
    /// </summary>
    public void Pause()
    {
        Paused = true;
        pause = SubtlePause(0.1f);
        StartCoroutine(pause);
    }

    public void Resume()
    {
        Paused = false;
        resume = SubtleResume(0.1f);
        StartCoroutine(resume);
    }

    /// <summary>
    /// Passing false restores Balance.GameSpeed rather than the previous speed, so turning off any
    /// of the three speed-ups returns to the level's base speed.
    /// </summary>
    public void SpeedUp5(bool speedUp)
    {
        if (speedUp)
            Time.timeScale = 5f;
        else
            Time.timeScale = Balance.GameSpeed;
    }

    public void SpeedUp3(bool speedUp)
    {
        if (speedUp)
            Time.timeScale = 3f;
        else
            Time.timeScale = Balance.GameSpeed;
    }

    public void SpeedUp(bool speedUp)
    {
        if (speedUp)
            Time.timeScale = 2f;
        else
            Time.timeScale = Balance.GameSpeed;
    }

    private IEnumerator resume;
    private IEnumerator pause;

    /// <summary>
    /// Shared by both ramps, so each step reuses one wait object. It waits in scaled time, so at a
    /// timeScale of 0.1 each step takes 0.15 real seconds.
    /// </summary>
    public WaitForSeconds WaitForSeconds_0015 = new WaitForSeconds(0.015f);

    private WaitForSeconds waitForSeconds_10 = new WaitForSeconds(10f);

    // Вспомогательный для Pause метод. Здесь делается плавное торможение! *тру-тру-бздынь-тынын*
    public IEnumerator SubtlePause(float step)
    {
        if (resume != null)
            StopCoroutine(resume);

        while ((Time.timeScale - step) > 0)
        {
            Time.timeScale -= step;

            yield return WaitForSeconds_0015;
        }

        Time.timeScale = 0f;

        yield return null;
    }

    // Вспомогательный для Resume метод. Это уже типа демпфер скроофф-механизма
    public IEnumerator SubtleResume(float step)
    {
        if (pause != null)
            StopCoroutine(pause);

        while ((Time.timeScale + step) < Balance.GameSpeed)
        {
            Time.timeScale += step;

            yield return WaitForSeconds_0015;
        }

        Time.timeScale = Balance.GameSpeed;

        yield return null;
    }

    /// <summary>
    /// Shows the scoreboard text in the console panel; a null string shows nothing.
    /// </summary>
    public void ShowScores()
    {
        string scoreboardString = GameDataSerialization.Instance.GetScores();
        if (scoreboardString != null)
        {
            ConsolePanel.Show(scoreboardString);
        }
    }

    /// <summary>
    /// Plays the UI click and opens the pause dialog; timeScale is not changed here.
    /// </summary>
    public void PauseGame()
    {
        AudioController.SFXSource.PlayOneShot(AudioController.UIClick);

        PauseDialog.Show();
    }

    /// <summary>
    /// If the add dialog is open, time resumes; otherwise Pause runs depending on the other dialog
    /// flags. OpenAddGUI is called in both cases.
    /// </summary>
    public void Add()
    {
        if (tempGUI.showAddDialog)
        {
            Resume();
        }
        else
        {
            if (!(tempGUI.showUpgradeDialog) || !(tempGUI.showEducateDialog))
            {
                Pause();
            }
        }
        tempGUI.OpenAddGUI();
    }

    /// <summary>
    /// With no selected unit and time at base speed, returns without opening anything. Otherwise it
    /// resumes if the educate dialog is open, pauses unless the upgrade dialog is open, and passes
    /// the employee, which may be null, to OpenHireGUI.
    /// </summary>
    public void Educate()
    {
        Employee employee = GetSelectedEmployee();

        // Не возвращает диалог, если он закрыт
        if (employee == null && Time.timeScale == Balance.GameSpeed)
            return;

        if (tempGUI.showEducateDialog)
        {
            Resume();
        }
        else
        {
            if (!(tempGUI.showUpgradeDialog))
            {
                Pause();
            }
        }

        tempGUI.OpenHireGUI(employee);
    }

    /// <summary>
    /// Инициация Event'а № 1 (Архелогия)
    /// </summary>
    public void InitiateEvent1()
    {
        if (totalOthers == 0)
        {
            UpgradeSystem.AddUnit(typeof(DistractingFemale), Destinations.Entrance.position);
        }
    }

    /// <summary>
    /// Инициация Event'а № 2 (Лесопилой)
    /// </summary>
    public void InitiateEvent2()
    {
        if (LogsInstance != null)
        {
            DestroyLogsInstance();
        }
        InstantiateLogs();
        IrritatingBeavers = LogsInstance.GetComponent<IrritatingBeavers>();
    }

    public void InstantiateLogs()
    {
        LogsInstance = Instantiate(Logs);
    }

    public void DestroyLogsInstance()
    {
        Destroy(LogsInstance.gameObject);
    }

    /// <summary>
    /// Current units are removed only when the save file exists, so a missing file leaves the level
    /// untouched. Each unit is destroyed and its count decremented before
    /// GameDataSerialization.Load runs. The loop runs backwards so RemoveAt does not skip entries.
    /// </summary>
    public void Load()
    {
        if (File.Exists(GameDataSerialization.Instance.SaveFilePath))
        {
            int i = Units.Count;

            while (i-- > 0)
            {
                Destroy(Units[i].SpriteHandler.UnitObj);
                UpgradeSystem.RemoveUnitCount(Units[i].GetType());
                Units.RemoveAt(i);
            }

            GameDataSerialization.Instance.Load();
        }
    }

    public void Save()
    {
        GameDataSerialization.Instance.Save();
    }
}
