/*
 * Shows a two-participant message window with an OK button and an optional second button. Show
 * fills the texts, pauses the game if asked, rebuilds both buttons' listeners and activates the
 * object. Both buttons end in a shared close action that either closes at once or plays a reverse
 * animation. OnWindowClose plays a click, restores the scale, resumes the game only if Show paused
 * it, and hides the window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour {
    public Button OkBtn, NoBtn;
    public Text Participant1Name, Participant1Message, Participant2Name, Participant2Message, NoBtnText;
    private Animator animator;
    private int messageBoxAnimationInverse;
    private Vector3 okBtnPosition;
    private bool firstRun = true;
    /// <summary>
    /// Built on the first Show. On its first run it picks, once, between closing directly and
    /// animating, and then replaces itself with that choice.
    /// </summary>
    private UnityEngine.Events.UnityAction resumeAndClose;
    private CanvasGroup canvasGroup;
    private bool doPause = true;

    private Vector3 defaultScale = new Vector3(1,1,1);

    private WaitForSeconds waitForSeconds_0015 = new WaitForSeconds(0.015f);

    private void Start() {
        messageBoxAnimationInverse = Animator.StringToHash("MessageBoxAnimationInverse");
        animator = gameObject.GetComponent<Animator>();
    }

    public void OnWindowClose() {
        GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
        gameObject.transform.localScale = defaultScale;
        if (doPause) {
            GameLoop.Instance.Resume();
        }
        gameObject.SetActive(false);
    }

    public void Show(string participant1Name, string participant1Message, string participant2Name, string participant2Message, string noBtnText,  bool doPause, UnityAction onOk) {
        this.doPause = doPause;

        if(firstRun) {
            firstRun = false;
            canvasGroup = gameObject.GetComponent<CanvasGroup>();
            okBtnPosition = OkBtn.gameObject.transform.position;

            resumeAndClose = delegate() {
                if(animator.enabled) {
                    // Below 50 FPS the animator is turned off and the window closes immediately.
                    // Because only the field is swapped, listeners already added still hold this
                    // first delegate until the next Show adds listeners again.
                    if(GameLoop.Instance.FPS < 50) {
                        animator.enabled = false;
                        OnWindowClose();
                        resumeAndClose = delegate() {
                            OnWindowClose();
                        };
                    } else {
                        animator.Play(messageBoxAnimationInverse);
                        resumeAndClose = delegate() {
                            animator.Play(messageBoxAnimationInverse);
                        };
                    }
                }
            };
        }

        if(doPause) {
            GameLoop.Instance.Pause();
        }

        Participant1Name.text = participant1Name;
        Participant2Name.text = participant2Name;

        Participant1Message.text = participant1Message;
        Participant2Message.text = participant2Message;

        OkBtn.onClick.RemoveAllListeners();
        NoBtn.onClick.RemoveAllListeners();

        // An empty noBtnText hides the second button and moves OK into its place. Otherwise OK
        // returns to the position cached on the first Show, so noBtnText must not be null.
        if(noBtnText.Length > 0) {
            OkBtn.gameObject.transform.position = okBtnPosition;
            NoBtnText.text = noBtnText;
            NoBtn.gameObject.SetActive(true);
        } else {
            OkBtn.gameObject.transform.position = NoBtn.gameObject.transform.position;
            NoBtn.gameObject.SetActive(false);
        }

        if(onOk != null) {
            OkBtn.onClick.AddListener(onOk);
        }

        OkBtn.onClick.AddListener(resumeAndClose);
        NoBtn.onClick.AddListener(resumeAndClose);
        gameObject.SetActive(true);
    }
}
