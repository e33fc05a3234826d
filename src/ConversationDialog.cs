/*
 * Shows a pop-up conversation between the player, named and pictured from saved progress, and a
 * second speaker. It can pause the game while open and resumes on close only if it paused.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class ConversationDialog : MonoBehaviour
{
    public Button OkBtn;

    public Image CharacterImage1;

    public TextMeshProUGUI Participant1Name;
    public TextMeshProUGUI Participant1Message;

    public TextMeshProUGUI Participant2Name;
    public TextMeshProUGUI Participant2Message;

    private UnityAction resumeAndClose;
    private bool doPause = true;

    /// <summary>
    /// The close action is built once and reused by every Show call.
    /// </summary>
    public ConversationDialog()
    {
        resumeAndClose = new UnityAction(
            delegate ()
            {
                OnWindowClose();
            }
        );
    }

    public void OnWindowClose()
    {
        GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
        if (doPause == true)
            GameLoop.Instance.Resume();
        gameObject.SetActive(false);
    }

    public void Show(string participant1Message, string participant2Name, string participant2Message, bool doPause, UnityAction onOk)
    {
        this.doPause = doPause;

        if (doPause == true)
            GameLoop.Instance.Pause();

        // Without progress data, the player's name and portrait keep whatever values they held
        // before.
        if (GameProgress.Instance.Data != null)
        {
            Participant1Name.text = GameProgress.Instance.Data.PlayerName;
            CharacterImage1.sprite = GameLoop.Instance.CharacterImages.GetImageOf(GameProgress.Instance.Data.PlayerCharacter);
        }
        Participant2Name.text = participant2Name;
        Participant1Message.text = participant1Message;
        Participant2Message.text = participant2Message;

        // Old listeners are cleared so callbacks from an earlier Show don't fire. onOk is added
        // first, so it runs before the dialog resumes the game and closes.
        OkBtn.onClick.RemoveAllListeners();
        if (onOk != null)
            OkBtn.onClick.AddListener(onOk);
        OkBtn.onClick.AddListener(resumeAndClose);

        gameObject.SetActive(true);
    }

    WaitForSeconds waitForSeconds_0015 = new WaitForSeconds(0.015f);
}
