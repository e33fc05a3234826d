/*
 * Keeps one instance of this dialog controller alive across scenes and fills the ad-offer dialog's
 * labels with text translated into the saved language. A repeating check every 0.25 seconds
 * watches the public ShowRewardDialog flag. When something sets the flag to true, the check adds
 * 10 cookies to the saved progress, refreshes the labels, clears the flag and opens the reward
 * dialog over its background.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShowAdsDialogsTranslate : MonoBehaviour
{

    public static ShowAdsDialogsTranslate Instance { get; private set; }

    public Text ShowAdsText;
    public Text ShowAdsYesText;
    public Text ShowAdsNoText;
    public Text YourCookiesText;
    public GameObject Background, GetRewardDialogObj;

    public bool ShowRewardDialog = false;
    MultiLang ML;

    void Awake()
    {
        // Разрешаем только ОДИН объект с этим скриптом.
        if (Instance == null) // Проверяем, существует ли объект
        {
            Instance = this; // Назначаем текущий объект экземпляру
            DontDestroyOnLoad(gameObject);// Говорим unity не уничтожать этот объект при загрузке новой сцены
        }
        // Если объект уже существует
        else
        {
            Destroy(gameObject);// и нам пытаются создать еще один - уничтожаем его.
        }
    }

    void Start()
    {
        ML = new MultiLang();
        UpdateUI();
        // The method is looked up by its name string, so renaming rareUpdate would stop the checks
        // without any error.
        InvokeRepeating("rareUpdate", 0.25f, 0.25f);
    }

    private void rareUpdate()
    {
        if (ShowRewardDialog == true)
        {
            // If no progress data is loaded, the cookies are not granted, but the reward dialog
            // still opens.
            if (GameProgress.Instance.Data != null)
            {
                GameProgress.Instance.Data.Cookies += 10;
                GameProgress.Instance.Save(false);
            }
            UpdateUI();
            // Clearing the flag makes each tick grant the reward at most once. If the flag is set
            // several times between ticks, all of those requests produce a single grant of 10.
            ShowRewardDialog = false;
            Background.SetActive(true);
            GetRewardDialogObj.SetActive(true);
            LevelDataLoader.Instance.UpdateCookies();
        }
    }

    private void UpdateUI()
    {
        string lang;
        if (PlayerPrefs.HasKey("language"))
        {
            lang = PlayerPrefs.GetString("language");
        }
        else
        {
            print("Ошибка, в настройках нет строки language. Переключаю на английский.");
            lang = "English";
        }
        ML.SetLanguage(lang);

        ShowAdsText.text = ML.GetStringEx("GlobalMapChoose_ShowAds");
        ShowAdsYesText.text = ML.GetStringEx("GlobalMapChoose_ShowAdsYes");
        ShowAdsNoText.text = ML.GetStringEx("GlobalMapChoose_ShowAdsNo");
        YourCookiesText.text = ML.GetStringEx("GlobalMapChoose_YourCookies");

    }
}
