using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// Отображает результаты уровня
/// </summary>
public class ResultsLoader : MonoBehaviour
{
    /// <summary>
    /// Источник аудио
    /// </summary>
    [Header("Sound Effects")]
    public AudioSource AudioSource;

    /// <summary>
    /// Клип победного экрана
    /// </summary>
    public AudioClip VictoryAudioClip;

    /// <summary>
    /// Клип провального экрана
    /// </summary>
    public AudioClip FailureAudioClip;

    /// <summary>
    /// Мультиязык
    /// </summary>
    private MultiLang ML;

    #region Текст имени, баланса и кол-во звезд
    /// <summary>
    /// Ссылка на мега текст
    /// </summary>
    public Text Name;
    #endregion

    #region Спрайты
    /// <summary>
    /// Массив спрайтов зданий для Образовательного Уровня 1
    /// </summary>
    [Header("Level result buildings")]
    public Sprite[] EducationalLevel1;

    /// <summary>
    /// Массив спрайтов зданий для Образовательного Уровня 2
    /// </summary>
    public Sprite[] EducationalLevel2;

    /// <summary>
    /// Массив спрайтов зданий для Образовательного Уровня 3
    /// </summary>
    public Sprite[] EducationalLevel3;

    /// <summary>
    /// Массив спрайтов зданий для Уровня 4
    /// </summary>
    public Sprite[] Level4;

    /// <summary>
    /// Массив спрайтов зданий для Уровня 5
    /// </summary>
    public Sprite[] Level5;

    /// <summary>
    /// Массив спрайтов зданий для Уровня 6
    /// </summary>
    public Sprite[] Level6;

    /// <summary>
    /// Массив спрайтов зданий для Уровня 7
    /// </summary>
    public Sprite[] Level7;

    /// <summary>
    /// Массив спрайтов зданий для Уровня 8
    /// </summary>
    public Sprite[] Level8;

    public Text LooseText;
    #endregion

    #region Текст для экранов



    /// <summary>
    /// Имя уровня
    /// </summary>
    [Header("Level result texts")]
    public Text levelNumber;

    /// <summary>
    /// Текст архитектора при проигрыше
    /// </summary>
    public TMP_Text FailArcitectSpeech;

    /// <summary>
    /// Текст короля при проигрыше
    /// </summary>
    public TMP_Text FailKingSpeech;

    /// <summary>
    /// Текст архитектора если прошел тремя звездами
    /// </summary>
    public TMP_Text Star1ArcitectSpeech;

    /// <summary>
    /// Текст короля если прошел тремя звездами
    /// </summary>
    public TMP_Text Star1KingSpeech;

    /// <summary>
    /// Текст архитектора если прошел двумя звездами
    /// </summary>
    public TMP_Text Star2ArcitectSpeech;

    /// <summary>
    /// Текст короля если прошел двумя звездами
    /// </summary>
    public TMP_Text Star2KingSpeech;

    /// <summary>
    /// Текст архитектора если прошел одной звездой
    /// </summary>
    public TMP_Text Star3ArcitectSpeech;

    /// <summary>
    /// Текст короля если прошел одной звездой
    /// </summary>
    public TMP_Text Star3KingSpeech;
    #endregion

    #region Доп Объекты
    /// <summary>
    /// Спрайт для экрана продавать здание
    /// </summary>
    [Header("Other references")]
    public Sprite Fail;

    /// <summary>
    /// Синотим на проигрыше
    /// </summary>
    public GameObject DropGameObject;

    /// <summary>
    /// испотка на которую вешается аватар здания
    /// </summary>
    public Image Building;

    /// <summary>
    /// Высивание золотой таблички 
    /// </summary>
    public GameObject GoldGameObject;

    /// <summary>
    /// Высивание серебрянной таблички 
    /// </summary>
    public GameObject SilverGameObject;

    /// <summary>
    /// Высивание бронзовой таблички 
    /// </summary>
    public GameObject BronzeGameObject;

    /// <summary>
    /// Высивание провальной таблички 
    /// </summary>
    public GameObject FailGameObject;

    /// <summary>
    /// Портрет игрока
    /// </summary>
    public Image Avatar;
    #endregion
    /// <summary>
    /// Level Number
    /// </summary>
    int lvlNr;

    /// <summary>
    /// Метод вызывается в момент старта игры
    /// </summary>
    void Start()
    {
        // Translations must be loaded before Start uses ML below.
        AudioSource.volume = PlayerPrefs.GetFloat("SFXVolume", 1.0f);
        GetTextTranslations();
        Resources.UnloadUnusedAssets();

        if (GameProgress.Instance.Load(false))
        {
            Name.text = GameProgress.Instance.Data.PlayerName;
            // CurrentCompletion doubles as the star count from 0 to 3 and as the index into the
            // per-level sprite arrays. Each array needs 4 entries.
            GameProgress.LevelData levelData = GameProgress.Instance.Data.GetLevelDataByGameLevel(GameProgress.Instance.Data.LastFinishedLevel);

            #region Назначение картинки игровому зданию
            // Zero completion means failure, and any stars count as victory.
            if (levelData.CurrentCompletion > 0)
                AudioSource.clip = VictoryAudioClip;
            else
                AudioSource.clip = FailureAudioClip;

            AudioSource.Play();

            #region Выбераем спрайт в зависимости от уровня и его прохождения.
            switch (GameProgress.Instance.Data.LastFinishedLevel)
            {
                case GameLevels.EducationalLevel1:
                    Building.sprite = EducationalLevel1[levelData.CurrentCompletion];
                    levelNumber.text = ML.GetStringEx("level") + " 1";
                    lvlNr = 1;
                    break;
                case GameLevels.EducationalLevel2:
                    Building.sprite = EducationalLevel2[levelData.CurrentCompletion];
                    levelNumber.text = ML.GetStringEx("level") + " 2";
                    lvlNr = 2;
                    break;
                case GameLevels.EducationalLevel3:
                    Building.sprite = EducationalLevel3[levelData.CurrentCompletion];
                    levelNumber.text = ML.GetStringEx("level") + " 3";
                    lvlNr = 3;
                    break;
                case GameLevels.Level4:
                    Building.sprite = Level4[levelData.CurrentCompletion];
                    levelNumber.text = ML.GetStringEx("level") + " 4";
                    lvlNr = 4;
                    break;
                case GameLevels.Level5:
                    Building.sprite = Level5[levelData.CurrentCompletion];
                    levelNumber.text = ML.GetStringEx("level") + " 5";
                    lvlNr = 5;
                    break;
                case GameLevels.Level6:
                    Building.sprite = Level6[levelData.CurrentCompletion];
                    levelNumber.text = ML.GetStringEx("level") + " 6";
                    lvlNr = 6;
                    break;
                case GameLevels.Level7:
                    Building.sprite = Level7[levelData.CurrentCompletion];
                    levelNumber.text = ML.GetStringEx("level") + " 7";
                    lvlNr = 7;
                    break;
                case GameLevels.Level8:
                    Building.sprite = Level8[levelData.CurrentCompletion];
                    levelNumber.text = ML.GetStringEx("level") + " 8";
                    lvlNr = 8;
                    break;
                default:
                    Building.sprite = Fail;
                    Debug.Log("Looks like you forgot to set picture for this level");
                    // The fallback number leads to speech keys that do not belong to any level,
                    // and it still allows the interstitial ads further down.
                    lvlNr = 11111;
                    break;
            }
            #endregion
            #endregion

            #region Назначение текста на экран проигрыша
            LooseText.text = ML.GetStringEx("FinalResults_loose");
            #endregion

            #region Тексты на экране победы
            // Keys are built from the level number, for example
            // FinalResults_level4_3stars_KingSpeech1. The key spellings must match the translation
            // tables exactly.
            Star3ArcitectSpeech.text = ML.GetStringEx("FinalResults_level" + lvlNr + "_3stars_ArchitrectSpeech");
            Star3KingSpeech.text = ML.GetStringEx("FinalResults_level" + lvlNr + "_3stars_KingSpeech1");
            // TextMeshPro rich text makes the second king line smaller and coloured. The tag is
            // not closed and runs to the end of the text.
            Star3KingSpeech.text += "<size=60%><color=\"blue\">\n";
            Star3KingSpeech.text += ML.GetStringEx("FinalResults_level" + lvlNr + "_3stars_KingSpeech2");

            Star2ArcitectSpeech.text = ML.GetStringEx("FinalResults_level" + lvlNr + "_2stars_ArchitrectSpeech");
            Star2KingSpeech.text = ML.GetStringEx("FinalResults_level" + lvlNr + "_2stars_KingSpeech1");
            Star2KingSpeech.text += "<size=60%><color=\"blue\">\n";
            Star2KingSpeech.text += ML.GetStringEx("FinalResults_level" + lvlNr + "_2stars_KingSpeech2");

            Star1ArcitectSpeech.text = ML.GetStringEx("FinalResults_level" + lvlNr + "_1star_ArchitrectSpeech");
            Star1KingSpeech.text = ML.GetStringEx("FinalResults_level" + lvlNr + "_1star_KingSpeech1");
            Star1KingSpeech.text += "<size=60%><color=\"blue\">\n";
            Star1KingSpeech.text += ML.GetStringEx("FinalResults_level" + lvlNr + "_1star_KingSpeech2");

            FailArcitectSpeech.text = ML.GetStringEx("FinalResults_level" + lvlNr + "_fail_ArchitrectSpeech");
            FailKingSpeech.text = ML.GetStringEx("FinalResults_level" + lvlNr + "_fail_KingSpeech1");
            FailKingSpeech.text += "<size=60%><color=\"red\">\n";
            FailKingSpeech.text += ML.GetStringEx("FinalResults_level" + lvlNr + "_fail_KingSpeech2");
            #endregion

            #region выявление звезд
            // Only the plaque for the earned result is enabled, so the others are expected to
            // start inactive in the scene.
            switch (levelData.CurrentCompletion)
            {
                case 0:
                    FailGameObject.SetActive(true);
                    DropGameObject.SetActive(true);
                    break;
                case 1:
                    BronzeGameObject.SetActive(true);
                    break;
                case 2:
                    SilverGameObject.SetActive(true);
                    break;
                case 3:
                    GoldGameObject.SetActive(true);
                    break;
                default:
                    Debug.Log("levelData.CurrentCompletion is out of range [0 - 3]");
                    break;
            }
            #endregion
        }
    }

    /// <summary>
    /// Происходис назначение языка, будет дополняться
    /// </summary>
    void GetTextTranslations()
    {
        ML = new MultiLang();

        string lang;
        // A saved language choice takes priority. Otherwise the system language is used, falling
        // back to English.
        if (PlayerPrefs.HasKey("language"))
            lang = PlayerPrefs.GetString("language");
        else
        {
            print("Ошибка, в настройках нет строки language. Переключаю на дефолтный язык системы");
            SystemLanguage sLang = Application.systemLanguage;
            print("Дефолтный язык системы: " + sLang);
            switch (sLang)
            {
                case SystemLanguage.English:
                    lang = "English";
                    break;
                case SystemLanguage.French:
                    print("Есть перевод на этот язык. Переключаю на него.");
                    lang = "French";
                    break;
                case SystemLanguage.German:
                    print("Есть перевод на этот язык. Переключаю на него.");
                    lang = "German";
                    break;
                case SystemLanguage.Russian:
                    lang = "Russian";
                    break;
                case SystemLanguage.Spanish:
                    print("Есть перевод на этот язык. Переключаю на него.");
                    lang = "Spanish";
                    break;
                case SystemLanguage.Unknown:
                    print("Дефолтный язык системы - Unknown. Переключаю на английский.");
                    lang = "English";
                    break;
                default:
                    print("default в языковом свиче. Переключаю на английский.");
                    lang = "English";
                    break;
            }
        }
        ML.SetLanguage(lang);
    }

    /// <summary>
    /// Метод перезагрузки уровня
    /// </summary>
    public void RestartLevel()
    {
        // No ad is shown on level 1, when no-ads has been bought, or when no ad manager exists.
        if (AdManager.Instance != null && PlayerPrefs.GetInt("NoAds") != 1 && lvlNr > 1)
            AdManager.Instance.ShowInterstitial();
        // The level enum value is used directly as the build scene index.
        SceneManager.LoadScene((int)GameProgress.Instance.Data.LastFinishedLevel);
    }

    /// <summary>
    /// Метод загрузки главного меню
    /// </summary>
    public void LoadMainMenu()
    {
        if (AdManager.Instance != null && PlayerPrefs.GetInt("NoAds") != 1 && lvlNr > 1)
            AdManager.Instance.ShowInterstitial();
        // Build index 1 is loaded as the main menu.
        SceneManager.LoadScene(1);
    }
}
