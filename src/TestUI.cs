using UnityEngine;

/// <summary>
/// Holds a YesNoDialogController reference set in the Inspector.
/// </summary>
public class TestUI : MonoBehaviour {
	/// <summary>
	/// The y n dialog.
	/// </summary>
	public YesNoDialogController YNDialog;	

	private void Start () {
	}
	
}
