/*
 * Holds the music and sound-effect sources with their clips, restores both volumes from saved
 * player preferences at start, and switches the music between a main and an event track.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioController : MonoBehaviour
{

    public AudioSource MusicSource;
    public AudioSource SFXSource;

    [Header("Music")]
    public AudioClip MainMusic;
    public AudioClip EventMusic;

    [Header("SFX")]
    public AudioClip UIClick;
    public AudioClip Quack;
    public AudioClip Secretary;
    public AudioClip Ding1, Ding2;

    [Header("Animation sounds")]
    public AudioClip[] WorkBuilder;
    public AudioClip[] WorkCook;
    public AudioClip[] WorkFisher;
    public AudioClip[] WorkIceDealer;
    public AudioClip[] WorkIceHandler;
    public AudioClip[] WorkMeteoriteCatcher;
    public AudioClip[] WorkVendor;

    public AudioClip[] Walk;
    public AudioClip[] FuryStart, FuryStop;
    public AudioClip[] Sleep;
    public AudioClip[] Stand;

    [Header("Actions sounds")]
    public AudioClip[] ActionsPay;
    public AudioClip[] ActionsFeed;
    public AudioClip[] ActionsKick;
    public AudioClip[] ActionsCandy;
    public AudioClip[] ActionsCoffee;
    public AudioClip[] ActionsKiss;
    public AudioClip[] ActionsThunder;
    public AudioClip[] ActionsHypnosis;
    public AudioClip[] ActionsGiveEnergyDrink;
    public AudioClip[] ActionsGrantReward;

    [Header("Events sounds")]
    public AudioClip DistractingFemale;
    public AudioClip[] UFOFly;
    public AudioClip[] UFOSeek;
    public AudioClip[] UFOTorture;

    private const string musicVolumeKey = "MusicVolume";
    private const string sfxVolumeKey = "SFXVolume";

    // Use this for initialization
    void Start()
    {
        // Exactly two AudioSource components on this object are expected: the first plays music
        // and the second plays effects. Saved volumes default to 1 when no preference exists. Any
        // other count leaves the inspector assignments untouched and only logs a warning.
        AudioSource[] sources = GetComponents<AudioSource>();
        if (sources != null && sources.Length == 2)
        {
            MusicSource = sources[0];
            SFXSource = sources[1];
            MusicSource.volume = PlayerPrefs.GetFloat(musicVolumeKey, 1.0f);
            SFXSource.volume = PlayerPrefs.GetFloat(sfxVolumeKey, 1.0f);
        }
        else
        {
            Debug.LogWarning("Wrong AudioSource components setup");
        }
    }

    public void PlayMainMusic()
    {
        // The clip is swapped and restarted only when a different clip is set, so repeated calls
        // don't restart the main music.
        if (!MusicSource.clip.Equals(MainMusic))
        {
            MusicSource.clip = MainMusic;
            MusicSource.Play();
        }
    }

    public void PlayEventMusic()
    {
        // Same guard as PlayMainMusic, applied to the event track.
        if (!MusicSource.clip.Equals(EventMusic))
        {
            MusicSource.clip = EventMusic;
            MusicSource.Play();
        }
    }
}
