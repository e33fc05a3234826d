/*
 * Ending cutscene screen: on Start it loads the saved language into a new MultiLang and fills both
 * captions from it; Next() loads the GlobalMapChoose scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro; 

public class FinalCutSceneControllerNew : MonoBehaviour 
{
    public TMP_Text ToBeContinuedText;
    public TMP_Text IfNotExecutedText;

    // Use this for initialization
    void Start () 
	{
        UpdateUI();
    }

    public void Next()
    {
        SceneManager.LoadScene("GlobalMapChoose");
    }

    void UpdateUI()
    {
        MultiLang lang = new MultiLang();

        // Without a saved "language" key it logs a notice and falls back to English.
        string langCode;
        if (PlayerPrefs.HasKey("language"))
        {
            langCode = PlayerPrefs.GetString("language");
            print(langCode);
        }

        else
        {
            print("Ошибка, в настройках нет строки language. Переключаю на английский.");
            langCode = "English";
        }
        lang.SetLanguage(langCode);

        ToBeContinuedText.text = lang.GetStringEx("CutSceneFinal_ToBeContinued");
        IfNotExecutedText.text = lang.GetStringEx("CutSceneFinal_IfNotExecuted");
    }
}
