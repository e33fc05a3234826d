using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The actions panel of the selected unit. SwitchMode flips between the effects panel and the
/// training panel; with no unit selected both are hidden (as they start).
/// </summary>
public class ActionsUIController : MonoBehaviour
{
    public TrainingController TrainingController;
    public EffectsController EffectsController;
    public Button SwitchMode;

    public bool TrainingMode { get; set; }

    /// <summary>
    /// The SwitchMode button's handler.
    /// </summary>
    public void Switch()
    {
        TrainingMode = !TrainingMode;
        ManagedUpdate();
    }

    /// <summary>
    /// Shows the panel of the current mode for GameLoop.SelectedEmployee; the switch is usable while
    /// a unit is selected.
    /// </summary>
    public void ManagedUpdate()
    {
        bool selected = GameLoop.Instance.SelectedEmployee != null;
        SwitchMode.interactable = selected;

        if (selected && TrainingMode)
            TrainingController.ShowTrainingUI();
        else
            TrainingController.HideTrainingUI();

        if (selected && !TrainingMode)
            EffectsController.ShowEffectsUI();
        else
            EffectsController.HideEffectsUI();
    }
}
