/*
 * Settings panel that toggles music and sound effects and switches language, saving each choice to
 * PlayerPrefs at once. On enable it finds the object tagged MenuAudio and applies the stored music
 * setting to that object's AudioSource. It also colors each toggle button green for on or gray for
 * off and localizes the labels. The toggles flip the stored value between 1 and 0; only music also
 * changes a volume here. A missing key counts as on, since every read defaults to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
    public Image MusicButtonImage;
    public Image SFXButtonImage;

    /// <summary>
    /// Preference keys holding 0 (off) or 1 (on) as floats.
    /// </summary>
    public const string musicVolumeKey = "MusicVolume";
    public const string sfxVolumeKey = "SFXVolume";

    GameObject audioObject;
    AudioSource audioSource;

    public Text settingsText;
    public Text musicText;
    public Text soundText;
    public Text languageText;
    public Text restartText;
    public Text restartWarningText;
    public Text restartYesText;
    public Text restartNoText;
		
    void OnEnable()
    {
        // Needs an object tagged MenuAudio with an AudioSource; without one, OnEnable throws
        // before the buttons and labels are set.
        audioObject = GameObject.FindGameObjectWithTag("MenuAudio");
        audioSource = audioObject.GetComponent<AudioSource>();

        // The default of 1 makes music start on when nothing is stored yet.
        if (PlayerPrefs.GetFloat(musicVolumeKey, 1) > 0)
        {
            MusicButtonImage.color = Color.green;
            audioSource.volume = 1;
        }
        else
        {
            MusicButtonImage.color = Color.gray;
            audioSource.volume = 0;
        }

        if (PlayerPrefs.GetFloat(sfxVolumeKey, 1) > 0)
        {
            SFXButtonImage.color = Color.green;
        }
        else
        {
            SFXButtonImage.color = Color.gray;
        }
        UpdateUI();
    }

    /// <summary>
    /// Uses the audioSource found in OnEnable, so the panel must have been enabled first.
    /// </summary>
    public void SwitchMusic()
    {
       
        if (PlayerPrefs.GetFloat(musicVolumeKey, 1) > 0)
        {
            PlayerPrefs.SetFloat(musicVolumeKey, 0);
            audioSource.volume = 0;
            MusicButtonImage.color = Color.gray;
        }
        else
        {
            PlayerPrefs.SetFloat(musicVolumeKey, 1);
            audioSource.volume = 1;
            MusicButtonImage.color = Color.green;
        }
        PlayerPrefs.Save();
    }

    public void SwitchSFX()
    {
       
        // The sound-effects toggle only records the choice and recolors the button; no audio
        // source is changed here.
        if (PlayerPrefs.GetFloat(sfxVolumeKey, 1) > 0)
        {
            PlayerPrefs.SetFloat(sfxVolumeKey, 0);
            SFXButtonImage.color = Color.gray;
        }
        else
        {
            PlayerPrefs.SetFloat(sfxVolumeKey, 1);
            SFXButtonImage.color = Color.green;
        }
        PlayerPrefs.Save();
    }

    public void SetLanguage(string language)
    {
        MultiLang ML = new MultiLang();
        ML.SetLanguage(language);
        // UpdateUI reads the language back from PlayerPrefs, so the value has to be stored before
        // it is called.
        PlayerPrefs.SetString("language", language);
        PlayerPrefs.Save();
        UpdateUI();
    }


    void UpdateUI()
    {
        MultiLang ML = new MultiLang();
        string currentLanguage;
        // The English fallback is used only for display here and is not written back.
        if (PlayerPrefs.HasKey("language"))
        {
            currentLanguage = PlayerPrefs.GetString("language");
        }
        else
        {
            currentLanguage = "English";
        }

       

        ML.SetLanguage(currentLanguage);
        // Every label field must be assigned in the inspector, or the lookups stop at the first
        // missing one.
        settingsText.text = ML.GetStringEx("GlobalMapChoose_settings");
        musicText.text = ML.GetStringEx("GlobalMapChoose_music");
        soundText.text = ML.GetStringEx("GlobalMapChoose_sound");
        languageText.text = ML.GetStringEx("GlobalMapChoose_language");
        restartText.text = ML.GetStringEx("GlobalMapChoose_restart");
        restartWarningText.text = ML.GetStringEx("GlobalMapChoose_restartWarning");
        
        restartYesText.text = ML.GetStringEx("GlobalMapChoose_restart_confirm");
        restartNoText.text = ML.GetStringEx("GlobalMapChoose_restart_abort");
    }

}
