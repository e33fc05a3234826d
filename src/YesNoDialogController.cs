/*
 * Runs the same reusable yes/no flow as a character dialog. Show sets the portrait, speaker name,
 * message and deny text, optionally pauses, clears old listeners, and wires both buttons to close
 * the dialog and resume the game if it paused.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class YesNoDialogController : MonoBehaviour
{
	public Image CharacterImage;

	public Button YesBtn;
	public Button NoBtn;

	public TextMeshProUGUI actorName;
	public TextMeshProUGUI message;
	public TextMeshProUGUI denyText;

	private UnityEngine.Events.UnityAction resumeAndClose;
	public void Show(Characters character,
		string actorNameTMP,
		string messageTMP,
		string denyTextTMP,
		bool doPause,
		UnityEngine.Events.UnityAction onYes)
	{
		if (doPause)
		{
			GameLoop.Instance.Pause();
		}
		this.CharacterImage.sprite = GameLoop.Instance.CharacterImages.GetImageOf(character);
		this.actorName.text = actorNameTMP;
		this.message.text = messageTMP;
		this.denyText.text = denyTextTMP;
		this.YesBtn.onClick.RemoveAllListeners();
		this.NoBtn.onClick.RemoveAllListeners();
		if (onYes != null)
		{
			YesBtn.interactable = true;
			this.YesBtn.onClick.AddListener(onYes);
		}
		else
		{
			// Without a yes action the Yes button is disabled, so only No can close the dialog.
			YesBtn.interactable = false;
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
