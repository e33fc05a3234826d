/*
 * Fills the level-complete screen's TMP labels with localized strings once, at Start. It reads the
 * saved language from PlayerPrefs, or stores and uses English when none is saved. It then sets a
 * fresh MultiLang to that language and looks up one key per label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SLTranslateLevelComplete : MonoBehaviour
{
    MultiLang ML;

    void Start()
    {
        TranslateUI();
    }

    private void TranslateUI()
    {
        ML = new MultiLang();
        string language;
        // The missing-key case is saved to PlayerPrefs, so screens that read "language" later find
        // English.
        if (PlayerPrefs.HasKey("language"))
        {
            language = PlayerPrefs.GetString("language");
            print(language);
        }
        else
        {
            PlayerPrefs.SetString("language", "English");
            PlayerPrefs.Save();
            print("Ошибка, в настройках нет строки language. Переключаю на английский.");
            language = "English";
        }

        ML.SetLanguage(language);

        // Each label must be assigned in the inspector; an unassigned one throws and leaves the
        // labels after it untranslated.
        SLLvlComplete.text = ML.GetStringEx("SL_lvl_complete");
        SLcount.text = ML.GetStringEx("SL_count");
        SLtextPublication.text = ML.GetStringEx("SL_text_publication");
        SLshowPlaceLeaderboard.text = ML.GetStringEx("SL_show_place_leaderboard");
        SLrecord.text = ML.GetStringEx("SL_record");
        SLrecordCount.text = ML.GetStringEx("SL_record_count");
        SLbuttonPlayAgain.text = ML.GetStringEx("SL_button_play_again");
        SLbuttonGlobalMap.text = ML.GetStringEx("SL_button_global_map");


    }

    [Header("References for translate")]
    public TMP_Text SLLvlComplete;
    public TMP_Text SLcount;
    public TMP_Text SLtextPublication;
    public TMP_Text SLshowPlaceLeaderboard;
    public TMP_Text SLrecord;
    public TMP_Text SLrecordCount;
    public TMP_Text SLbuttonPlayAgain;
    public TMP_Text SLbuttonGlobalMap;
}
