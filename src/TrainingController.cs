/*
 * Drives a retraining panel with seven rows, one per employee kind, each showing a headcount, a
 * sprite and a button. ShowTrainingUI turns the panel on and rebuilds every row from the GameLoop
 * singleton: the per-type totals, the currently selected employee, the per-type limits in Balance
 * and the quest flag. Each row lands in one of three visual states, and clicking a row's button
 * sends the selected employee to UpgradeSystem.ReeducateUnit with that row's employee type. The
 * rows are recomputed only inside ShowTrainingUI, so the panel keeps what it showed until it is
 * shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingController : MonoBehaviour
{
    public Image FisherImage, IceCrusherImage, StarCatcherImage, CookImage, IceCutterImage, VendorImage, BuilderImage;

    public Button FisherButton, IceCrusherButton, StarCatcherButton, CookButton, IceCutterButton, VendorButton, BuilderButton;

    public Text FisherText, IceCrusherText, StarCatcherText, CookText, IceCutterText, VendorText, BuilderText;

    /// <summary>
    /// Each row has three sprites: gold marks the type the selected employee already has, gray
    /// marks a row that cannot be chosen, and blue marks a row that can be chosen.
    /// </summary>
    public Sprite FisherBlue, FisherGold, FisherGray, IceCrusherBlue, IceCrusherGold, IceCrusherGray, StarCatcherBlue, StarCatcherGold, StarCatcherGray, CookBlue, CookGold, CookGray, IceCutterBlue, IceCutterGold, IceCutterGray, VendorBlue, VendorGold, VendorGray, BuilderBlue, BuilderGold, BuilderGray;

    public void ShowTrainingUI()
    {
        gameObject.SetActive(true);
        // Refreshing on every show means counts and selection changes made while the panel was
        // hidden appear as soon as it opens.
        updateTrainingUI();
    }

    public void HideTrainingUI()
    {
        // Hiding only deactivates the object and leaves the sprites and button states as they
        // were.
        gameObject.SetActive(false);
    }

    public GameObject BuilderDisabled;

    /// <summary>
    /// Each row first writes its type's total, then picks one state in a fixed priority: the
    /// selected employee's own type, then the full row, then available. Because the type test comes
    /// first, a row at its limit still shows gold when the selected employee is that type. For
    /// example, with MaxPerType at 3, three fishers and a Fisher selected, the Fisher row turns
    /// gold, not gray.
    /// </summary>
    void updateTrainingUI ()
    {
        FisherText.text = GameLoop.Instance.totalFishers.ToString();
        IceCrusherText.text = GameLoop.Instance.totalIceDealers.ToString();
        StarCatcherText.text = GameLoop.Instance.totalMeteoriteCatchers.ToString();
        CookText.text = GameLoop.Instance.totalCooks.ToString();
        IceCutterText.text = GameLoop.Instance.totalIceHandlers.ToString();
        VendorText.text = GameLoop.Instance.totalVendors.ToString();
        BuilderText.text = GameLoop.Instance.totalBuilders.ToString();

        // The is test is false when SelectedEmployee is null, so with nothing selected no row
        // turns gold.
        if (GameLoop.Instance.SelectedEmployee is Fisher)
        {
            FisherImage.sprite = FisherGold;
            FisherButton.enabled = false;
        }
        else if (GameLoop.Instance.totalFishers == GameLoop.Instance.Balance.MaxPerType)
        {
            FisherImage.sprite = FisherGray;
            FisherButton.enabled = false;
        }
        else
        {
            FisherImage.sprite = FisherBlue;
            FisherButton.enabled = true;
        }

        if (GameLoop.Instance.SelectedEmployee is IceDealer)
        {
            IceCrusherImage.sprite = IceCrusherGold;
            IceCrusherButton.enabled = false;
        }
        else if (GameLoop.Instance.totalIceDealers == GameLoop.Instance.Balance.MaxPerType)
        {
            IceCrusherImage.sprite = IceCrusherGray;
            IceCrusherButton.enabled = false;
        }
        else
        {
            IceCrusherImage.sprite = IceCrusherBlue;
            IceCrusherButton.enabled = true;
        }

        if (GameLoop.Instance.SelectedEmployee is MeteoriteCatcher)
        {
            StarCatcherImage.sprite = StarCatcherGold;
            StarCatcherButton.enabled = false;
        }
        else if (GameLoop.Instance.totalMeteoriteCatchers == GameLoop.Instance.Balance.MaxPerType)
        {
            StarCatcherImage.sprite = StarCatcherGray;
            StarCatcherButton.enabled = false;
        }
        else
        {
            StarCatcherImage.sprite = StarCatcherBlue;
            StarCatcherButton.enabled = true;
        }

        if (GameLoop.Instance.SelectedEmployee is Cook)
        {
            CookImage.sprite = CookGold;
            CookButton.enabled = false;
        }
            else if (GameLoop.Instance.totalCooks == GameLoop.Instance.Balance.MaxPerType)
        {
            CookImage.sprite = CookGray;
            CookButton.enabled = false;
        }
        else
        {
            CookImage.sprite = CookBlue;
            CookButton.enabled = true;
        }

        if (GameLoop.Instance.SelectedEmployee is IceHandler)
        {
            IceCutterImage.sprite = IceCutterGold;
            IceCutterButton.enabled = false;
        }
        else if (GameLoop.Instance.totalIceHandlers == GameLoop.Instance.Balance.MaxPerType)
        {
            IceCutterImage.sprite = IceCutterGray;
            IceCutterButton.enabled = false;
        }
        else
        {
            IceCutterImage.sprite = IceCutterBlue;
            IceCutterButton.enabled = true;
        }

        if (GameLoop.Instance.SelectedEmployee is Vendor)
        {
            VendorImage.sprite = VendorGold;
            VendorButton.enabled = false;
        }
        else if (GameLoop.Instance.totalVendors == GameLoop.Instance.Balance.MaxPerType)
        {
            VendorImage.sprite = VendorGray;
            VendorButton.enabled = false;
        }
        else
        {
            VendorImage.sprite = VendorBlue;
            VendorButton.enabled = true;
        }

        // The builder row differs from the others: its limit is Balance.MaxBuilders rather than
        // MaxPerType, it is also grayed while QuestPassed is false, and it toggles the button's
        // interactable flag together with the BuilderDisabled overlay.
        if (GameLoop.Instance.SelectedEmployee is Builder)
        {
            BuilderImage.sprite = BuilderGold;
            BuilderButton.interactable = false;
            // The overlay is hidden here so a builder's own row never shows the lock.
            BuilderDisabled.SetActive(false);
        }
        else if (GameLoop.Instance.totalBuilders == GameLoop.Instance.Balance.MaxBuilders || !GameLoop.Instance.QuestPassed)
        {
            BuilderImage.sprite = BuilderGray;
            BuilderButton.interactable = false;
            // The overlay marks the quest lock only, so a row that is gray just because it is full
            // hides it.
            BuilderDisabled.SetActive(!GameLoop.Instance.QuestPassed);
        }
        else
        {
            BuilderImage.sprite = BuilderBlue;
            BuilderButton.interactable = true;
            // Clearing the overlay here removes it once the quest is passed and the limit has
            // room.
            BuilderDisabled.SetActive(false);
        }
    }

    /// <summary>
    /// Each row has its own click handler. It plays the shared UI click on the audio controller's
    /// SFX source and then passes the current SelectedEmployee and the row's type to ReeducateUnit.
    /// Nothing happens if the button is not interactable.
    /// </summary>
    public void FisherTraining ()
    {
        if (FisherButton.interactable)
        {
            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
            GameLoop.Instance.UpgradeSystem.ReeducateUnit (GameLoop.Instance.SelectedEmployee, typeof(Fisher));
        }
    }

    /// <summary>
    /// The ice crusher row retrains into IceDealer, so its UI name and its type name differ.
    /// </summary>
    public void IceCrusherTraining()
    {
        if (IceCrusherButton.interactable)
        {
            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(GameLoop.Instance.SelectedEmployee, typeof(IceDealer));
        }
    }

    /// <summary>
    /// The star catcher row maps to the MeteoriteCatcher type.
    /// </summary>
    public void StarCatcherTraining()
    {
        if (StarCatcherButton.interactable)
        {
            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(GameLoop.Instance.SelectedEmployee, typeof(MeteoriteCatcher));
        }
    }

    public void CookTraining()
    {
        if (CookButton.interactable)
        {
            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(GameLoop.Instance.SelectedEmployee, typeof(Cook));
        }
    }

    /// <summary>
    /// The ice cutter row maps to the IceHandler type.
    /// </summary>
    public void IceCutterTraining()
    {
        if (IceCutterButton.interactable)
        {
            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(GameLoop.Instance.SelectedEmployee, typeof(IceHandler));
        }
    }

    public void VendorTraining()
    {
        if (VendorButton.interactable)
        {
            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(GameLoop.Instance.SelectedEmployee, typeof(Vendor));
        }
    }

    /// <summary>
    /// The builder handler checks the same interactable flag that updateTrainingUI clears for the
    /// full or quest-locked builder row, so a click on a gray builder row does nothing.
    /// </summary>
    public void BuilderTraining ()
    {
        if (BuilderButton.interactable)
        {
            GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
            GameLoop.Instance.UpgradeSystem.ReeducateUnit (GameLoop.Instance.SelectedEmployee, typeof(Builder));
        }
    }
}
