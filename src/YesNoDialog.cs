/*
 * Shows a reusable yes/no message box that can pause the game while open. Show replaces earlier
 * button listeners, adds the optional yes action, then makes both buttons close the box and resume
 * if it paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class YesNoDialog : MonoBehaviour
{
	public Button YesBtn;
	public Button NoBtn;
	public Text Message;

	private UnityEngine.Events.UnityAction resumeAndClose;

	public void Show(string message, bool doPause, UnityEngine.Events.UnityAction onYes)
	{
		if (doPause)
		{
			GameLoop.Instance.Pause();
		}
		this.Message.text = message;
		this.YesBtn.onClick.RemoveAllListeners();
		this.NoBtn.onClick.RemoveAllListeners();
		if (onYes != null)
		{
			// The yes action is added before the close handler, so it runs first.
			this.YesBtn.onClick.AddListener(onYes);
		}
		this.resumeAndClose = delegate
		{
			if (doPause)
			{
				GameLoop.Instance.Resume();
			}
			this.gameObject.SetActive(false);
		};
		this.YesBtn.onClick.AddListener(resumeAndClose);
		this.NoBtn.onClick.AddListener(resumeAndClose);
		base.gameObject.SetActive(true);
	}
}
