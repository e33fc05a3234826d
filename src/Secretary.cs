/*
 * Drives the secretary icon: a stored message, a blinking pair of images with a looping positional
 * sound while the message is unread, and the timed warnings and result dialogs for two game
 * events. ManagedUpdate picks a phase from the event flags and the game cycle. It starts each
 * event, sets the message through SetMessageAndBlink, shows each result once, and then redraws the
 * buttons and images from the shared flags. ShowMessage opens the stored message and, once its
 * dialog callback runs, marks it read so blinking stops.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Скрипт секретаря отвечающий за сообщения
/// </summary>
public class Secretary : MonoBehaviour
{
    #region Поля
    public Image Img1 = null, Img2 = null;              // ссылки на иконки секретаря
    public Button Btn1 = null, Btn2 = null;             // ссылки на кнопки секретаря

    internal string Message;    // Сообщение секретаря

    UnityEngine.Events.UnityAction onMessageClose;

    /// <summary>
    /// doBlinking and blink drive the alternating icons and messageAcvtive enables the buttons.
    /// messageWasRead stops blinking after the player opens a message, showResults lets each result
    /// dialog appear once, and event1Reported records that event 1's result was handled.
    /// </summary>
    bool doBlinking = false, messageAcvtive = false,    // служебные переменные
        messageWasRead = false, showResults = false,
        blink = false, event1Reported = false;
    /// <summary>
    /// A looping secretary sound added to the main camera while a message blinks; at most one
    /// exists, and it is destroyed when blinking stops or the message is opened.
    /// </summary>
    AudioSource tempAudioSource;

    #endregion

    /// <summary>
    /// Метод позволяет в одну строчку изменить текст сообщений секретаря и запустить анимацию "мигания"
    /// </summary>
    /// <param name="message">Сообщение</param>
    public void SetMessageAndBlink(string message)
    {
        // ManagedUpdate calls this on every tick of a warning, so the null check keeps a single
        // looping source instead of adding one per tick; once the message has been read, the same
        // calls switch blinking and sound off.
        if (messageWasRead == false)
        {
            doBlinking = true;
            if (tempAudioSource == null)
            {
                tempAudioSource = GameLoop.Instance.MainCamera.gameObject.AddComponent<AudioSource>();
                tempAudioSource.loop = true;
                tempAudioSource.playOnAwake = false;
                tempAudioSource.volume = PlayerPrefs.GetFloat("SFXVolume", 1.0f);
                // A fully 3D sound with linear falloff between 1 and 55 units and no doppler
                // shift.
                tempAudioSource.spatialBlend = 1.0f;

                tempAudioSource.maxDistance = 55.0f;
                tempAudioSource.minDistance = 1.0f;
                tempAudioSource.dopplerLevel = 0.0f;
                tempAudioSource.spread = 0.0f;
                tempAudioSource.rolloffMode = AudioRolloffMode.Linear;

                tempAudioSource.clip = GameLoop.Instance.AudioController.Secretary;
                tempAudioSource.Play();
            }
        }
        else
        {
            doBlinking = false;
            if (tempAudioSource != null)
                Destroy(tempAudioSource);
        }
        // The message and active flag are set on both paths, so a read message stays clickable
        // without blinking.
        Message = message;
        messageAcvtive = true;
    }

    public void ClearMessage()
    {
        // Turns everything off: no blinking, no sound, an empty message and disabled buttons.
        doBlinking = false;
        if (tempAudioSource != null)
            Destroy(tempAudioSource);
        Message = string.Empty;
        messageAcvtive = false;
    }

    public void ManagedUpdate()
    {
        // This runs every managed tick from the warning window until the event finishes. Sound
        // plays and event 1 starts only on the exact cycle, so a skipped cycle would miss them;
        // event 2 starts on its cycle, or later if event 1 still held the secretary then.
        if (GameLoop.Instance.Event1Finished == false &&
            GameLoop.Instance.GameCycles >= GameLoop.Instance.Balance.Event1Start - GameLoop.Instance.Balance.SecretaryNotificationSpan)
        {
            // The one-shot chime plays only on the first cycle of the warning window.
            if (GameLoop.Instance.GameCycles == GameLoop.Instance.Balance.Event1Start - GameLoop.Instance.Balance.SecretaryNotificationSpan)
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.Secretary);

            // showResults is armed here so that the result branch shows its dialog once after the
            // event finishes.
            messageAcvtive = true;
            showResults = true;
            this.SetMessageAndBlink(GameLoop.Instance.ML.GetStringEx("df_warn"));
            if (GameLoop.Instance.GameCycles == GameLoop.Instance.Balance.Event1Start)
                GameLoop.Instance.InitiateEvent1();

            GameLoop.Instance.AudioController.PlayEventMusic();
        }
        // Event 1's result holds until event 2's warning, unless event 2 came first; it is passed
        // at least once, so its dialog shows even when event 2's warning came during event 1.
        else if (GameLoop.Instance.Event1Finished && (!event1Reported ||
            GameLoop.Instance.Balance.Event1Start > GameLoop.Instance.Balance.Event2Start ||
            GameLoop.Instance.GameCycles < GameLoop.Instance.Balance.Event2Start - GameLoop.Instance.Balance.SecretaryNotificationSpan))
        {
            // This branch runs on every tick it applies to; the dialog is guarded by showResults,
            // and repeating the other resets changes nothing.
            GameLoop.Instance.AudioController.PlayMainMusic();

            string mess;
            if (GameLoop.Instance.DistractingFemaleSuccess == true)
                mess = GameLoop.Instance.ML.GetStringEx("df_win");
            else
                mess = GameLoop.Instance.ML.GetStringEx("df_lose");

            doBlinking = false;
            if (tempAudioSource != null)
                Destroy(tempAudioSource);
            messageAcvtive = false;
            // Reset to unread so the next event's warning blinks again even if this message was
            // opened.
            messageWasRead = false;
            event1Reported = true;
            if (showResults == true)
            {
                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), mess,
                    GameLoop.Instance.ML.GetStringEx("Common_OK"), true);
                showResults = false;
            }
        }
        else if (GameLoop.Instance.Event2Finished == false &&
            GameLoop.Instance.GameCycles >= GameLoop.Instance.Balance.Event2Start - GameLoop.Instance.Balance.SecretaryNotificationSpan)
        {
            if (GameLoop.Instance.GameCycles == GameLoop.Instance.Balance.Event2Start - GameLoop.Instance.Balance.SecretaryNotificationSpan)
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.Secretary);

            messageAcvtive = true;
            showResults = true;
            this.SetMessageAndBlink(GameLoop.Instance.ML.GetStringEx("irr_bv_start"));
            // Event 2 starts on or after its start cycle, and only while LogsInstance is null;
            // once that is set, later ticks do not initiate it again.
            if (GameLoop.Instance.GameCycles >= GameLoop.Instance.Balance.Event2Start && GameLoop.Instance.LogsInstance == null)
                GameLoop.Instance.InitiateEvent2();

            GameLoop.Instance.AudioController.PlayEventMusic();
        }
        else if (GameLoop.Instance.Event2Finished)
        {
            // Runs on every tick after event 2 ends; showResults limits its result dialog to one
            // showing.
            GameLoop.Instance.AudioController.PlayMainMusic();

            string mess;
            if (GameLoop.Instance.IrritatingBeavers.Success == true)
                mess = GameLoop.Instance.ML.GetStringEx("irr_bv_success");
            else
                mess = GameLoop.Instance.ML.GetStringEx("irr_bv_failure");

            doBlinking = false;
            if (tempAudioSource != null)
                Destroy(tempAudioSource);
            messageAcvtive = false;
            messageWasRead = false;
            if (showResults == true)
            {
                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), mess, GameLoop.Instance.ML.GetStringEx("Common_OK"), true);
                showResults = false;
            }
        }

        // The buttons are usable only while a message is active.
        Btn1.enabled = messageAcvtive; Btn2.enabled = messageAcvtive;
        // While blinking, the two icons swap every tick: the first tick shows Img2, the next Img1,
        // and so on; otherwise Img1 stays shown.
        if (doBlinking == true)
        {
            Img1.enabled = blink; Img2.enabled = !blink;
            blink = !blink;
        }
        else
        {
            blink = false;
            Img1.enabled = true;
            Img2.enabled = false;
        }
    }

    public void ShowMessage()
    {
        // Opening the message stops the looping sound at once, before the dialog callback marks it
        // read.
        if (tempAudioSource != null)
            Destroy(tempAudioSource);
        GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), Message,
            GameLoop.Instance.ML.GetStringEx("Common_OK"),
            true,
            delegate
        {
            // After this runs, later SetMessageAndBlink calls take the read path and keep blinking
            // and sound off.
            messageWasRead = true;
            doBlinking = false;
            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
        });
    }
}
