/*
 * Shows a one-button message dialog with a speaker name, a message and a button label. It can
 * pause the game until the button is pressed, and the press then resumes play and hides the
 * dialog.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InfoDialogController : MonoBehaviour {
    public Button OkBtn;
    public TextMeshProUGUI actorName;
    public TextMeshProUGUI message;
    public TextMeshProUGUI okText;

    private UnityAction resumeAndClose;
    
    public void Show(string actorNameTMP, string messageTMP, string okTextTMP, bool doPause = true, UnityAction onYes = null) {
        if (doPause) {
            GameLoop.Instance.Pause();
        }

        actorName.text = actorNameTMP;
        message.text = messageTMP;
        okText.text = okTextTMP;

        // Clearing first stops listeners from earlier Show calls from firing again. onYes is added
        // before the close action, so it runs first.
        OkBtn.onClick.RemoveAllListeners();
        if (onYes != null) {
            OkBtn.onClick.AddListener(onYes);
        }

        resumeAndClose = () => {
            if (doPause) {
                GameLoop.Instance.Resume();
            }
            gameObject.SetActive(false);
        };

        OkBtn.onClick.AddListener(resumeAndClose);

        gameObject.SetActive(true);
    }
}
