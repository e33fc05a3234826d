/*
 * Draws immediate-mode GUI windows: one for reassigning a selected employee to another unit type,
 * and one for adding a fixed amount to stored resources. OpenHireGUI and OpenAddGUI toggle the
 * show flags, so opening one clears the others. OnGUI draws the educate window when its flag is
 * set and otherwise the add window. Both windows are scaled around the screen centre by
 * PlatformSpecific.GUIScale and placed using the screen size read once in Start. Choosing a unit
 * type closes the window and calls GameLoop.Instance.Resume.
 */
using UnityEngine;

public class TempGUI : MonoBehaviour
{
    internal bool showUpgradeDialog;
    internal bool showEducateDialog;
    internal bool showAddDialog;
    private Vector2 pivotPoint;
    private Vector2 scale;
    private Employee employee;

    /// <summary>
    /// Window sizes are centred on the screen size read when the component starts.
    /// </summary>
    private Rect upgradeWindowRect;
    private Rect educateWindowRect;
    private Rect addWindowRect;

    /// <summary>
    /// A one-slot buffer passed to ML.GetString. The code reads element 0 right after each call, so
    /// each label is fetched just before the control that shows it.
    /// </summary>
    private string[] mlString = new string[] { string.Empty };

    private void Start()
    {
        // Screen sizes are ints, so the centring division truncates; at 1920x1080 the educate
        // window lands at (835, 459). A later change of resolution does not move the windows. The
        // pivot below is the same screen centre, so scaling keeps them centred.
        upgradeWindowRect = new Rect((Screen.width - 196) / 2, (Screen.height - 266) / 2, 196, 266);
        educateWindowRect = new Rect((Screen.width - 250) / 2, (Screen.height - 162) / 2, 250, 162);
        addWindowRect = new Rect((Screen.width - 196) / 2, (Screen.height - 231) / 2, 196, 231);
        pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
        scale = new Vector2(PlatformSpecific.GUIScale, PlatformSpecific.GUIScale);
    }

    void OnGUI()
    {
        if (showEducateDialog)
        {
            // Each branch sets the GUI matrix just before drawing, so only the window being drawn
            // is scaled.
            GUIUtility.ScaleAroundPivot(scale, pivotPoint);

            GameLoop.Instance.ML.GetString("reeducate_unit", mlString);
            educateWindowRect = GUI.Window(0, educateWindowRect, EducateDialogWindow, mlString[0]);
        }
        else if (showAddDialog)
        {
            GUIUtility.ScaleAroundPivot(scale, pivotPoint);
            addWindowRect = GUI.Window(0, addWindowRect, AddDialogWindow, "Add 100");
        }
    }

    /// <summary>
    /// Lays out buttons in a two-column grid with rows 35 apart from y=20. The left column sits at
    /// x=5 with width w/2-5, the right at x=5+w/2 with width w/2-10. For the 250-wide window the
    /// columns span 5 to 125 and 130 to 245, and rows start at 20, 55, 90 and 125. The method reads
    /// employee, which OpenHireGUI sets before opening.
    /// </summary>
    private void EducateDialogWindow(int windowID)
    {
        float x = 5f;
        float y = 20f;
        float rowSize = 35f;

        GUI.Label(new Rect(x, y, educateWindowRect.width / 2, 30), employee.SpriteHandler.Name);

        GameLoop.Instance.ML.GetString("ice_dealers", mlString);
        if (GUI.Button(new Rect(x + educateWindowRect.width / 2, y, educateWindowRect.width / 2 - 10, 30), mlString[0] + " " + GameLoop.Instance.totalIceDealers))
        {
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(employee, typeof(IceDealer));
            showEducateDialog = false;
            GameLoop.Instance.Resume();
        }

        y += rowSize;

        // The builders choice appears only after QuestPassed is set. Before that, the same slot
        // offers a purchase that sets QuestPassed.
        if (GameLoop.Instance.QuestPassed)
        {
            GameLoop.Instance.ML.GetString("buiders", mlString);
            if (GUI.Button(new Rect(x, y, educateWindowRect.width / 2 - 5, 30), mlString[0] + " " + GameLoop.Instance.totalBuilders))
            {
                GameLoop.Instance.UpgradeSystem.ReeducateUnit(employee, typeof(Builder));
                showEducateDialog = false;
                GameLoop.Instance.Resume();
            }
        }
        else
        {
            // GUI.Button is evaluated first, so the resource check runs only on a click. The
            // charge is 1500 of each resource, and the window stays open, so the builders button
            // takes this slot on the next repaint.
            if (GUI.Button(new Rect(x, y, educateWindowRect.width / 2 - 5, 30), "15 Gold & Food") && GameLoop.Instance.Storage.Food >= 1500 && GameLoop.Instance.Storage.Cash >= 1500)
            {
                GameLoop.Instance.Storage.Food -= 1500;
                GameLoop.Instance.Storage.Cash -= 1500;
                GameLoop.Instance.QuestPassed = true;
            }
        }

        GameLoop.Instance.ML.GetString("cooks", mlString);
        if (GUI.Button(new Rect(x + educateWindowRect.width / 2, y, educateWindowRect.width / 2 - 10, 30), mlString[0] + " " + GameLoop.Instance.totalCooks))
        {
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(employee, typeof(Cook));
            showEducateDialog = false;
            GameLoop.Instance.Resume();
        }

        y += rowSize;

        GameLoop.Instance.ML.GetString("ice_handlers", mlString);
        if (GUI.Button(new Rect(x, y, educateWindowRect.width / 2 - 5, 30), mlString[0] + " " + GameLoop.Instance.totalIceHandlers))
        {
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(employee, typeof(IceHandler));
            showEducateDialog = false;
            GameLoop.Instance.Resume();
        }

        GameLoop.Instance.ML.GetString("fishers", mlString);
        if (GUI.Button(new Rect(x + educateWindowRect.width / 2, y, educateWindowRect.width / 2 - 10, 30), mlString[0] + " " + GameLoop.Instance.totalFishers))
        {
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(employee, typeof(Fisher));
            showEducateDialog = false;
            GameLoop.Instance.Resume();
        }

        y += rowSize;

        if (GUI.Button(new Rect(x, y, educateWindowRect.width / 2 - 5, 30), "MCs " + GameLoop.Instance.totalMeteoriteCatchers))
        {
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(employee, typeof(MeteoriteCatcher));
            showEducateDialog = false;
            GameLoop.Instance.Resume();
        }

        GameLoop.Instance.ML.GetString("vendors", mlString);
        if (GUI.Button(new Rect(x + educateWindowRect.width / 2, y, educateWindowRect.width / 2 - 10, 30), mlString[0] + " " + GameLoop.Instance.totalVendors))
        {
            GameLoop.Instance.UpgradeSystem.ReeducateUnit(employee, typeof(Vendor));
            showEducateDialog = false;
            GameLoop.Instance.Resume();
        }

        y += rowSize;
    }

    /// <summary>
    /// Toggles the educate window. A call while it is open closes it whatever employee is passed,
    /// though the employee field is still overwritten. Otherwise the window opens only for a
    /// non-null employee, and the other flags are cleared.
    /// </summary>
    public void OpenHireGUI(Employee employee)
    {
        this.employee = employee;

        if (showEducateDialog)
        {
            showEducateDialog = false;
        }
        else if (employee != null)
        {
            showEducateDialog = true;
            showUpgradeDialog = false;
            showAddDialog = false;
        }
    }

    /// <summary>
    /// Uses a single column in which each button adds Balance.UnitPrice to one Storage resource and
    /// shows the current amount. The six rows run from y=20 to 195, so the last ends at 225 inside
    /// the 231-high window.
    /// </summary>
    private void AddDialogWindow(int windowID)
    {
        float x = 5f;
        float y = 20f;
        float rowSize = 35f;

        if (GUI.Button(new Rect(x, y, addWindowRect.width - 10, 30), "Ice " + GameLoop.Instance.Storage.Ice))
        {
            GameLoop.Instance.Storage.Ice += GameLoop.Instance.Balance.UnitPrice;
        }

        y += rowSize;

        if (GUI.Button(new Rect(x, y, addWindowRect.width - 10, 30), "Ice Cubes " + GameLoop.Instance.Storage.IceCubes))
        {
            GameLoop.Instance.Storage.IceCubes += GameLoop.Instance.Balance.UnitPrice;
        }

        y += rowSize;

        if (GUI.Button(new Rect(x, y, addWindowRect.width - 10, 30), "Fish " + GameLoop.Instance.Storage.Fish))
        {
            GameLoop.Instance.Storage.Fish += GameLoop.Instance.Balance.UnitPrice;
        }

        y += rowSize;

        if (GUI.Button(new Rect(x, y, addWindowRect.width - 10, 30), "Food " + GameLoop.Instance.Storage.Food))
        {
            GameLoop.Instance.Storage.Food += GameLoop.Instance.Balance.UnitPrice;
        }

        y += rowSize;

        if (GUI.Button(new Rect(x, y, addWindowRect.width - 10, 30), "Meteorites " + GameLoop.Instance.Storage.Meteorites))
        {
            GameLoop.Instance.Storage.Meteorites += GameLoop.Instance.Balance.UnitPrice;
        }

        y += rowSize;

        if (GUI.Button(new Rect(x, y, addWindowRect.width - 10, 30), "Cash " + GameLoop.Instance.Storage.Cash))
        {
            GameLoop.Instance.Storage.Cash += GameLoop.Instance.Balance.UnitPrice;
        }
    }

    /// <summary>
    /// Toggles the add window, clearing the other flags when it opens.
    /// </summary>
    public void OpenAddGUI()
    {
        if (showAddDialog)
        {
            showAddDialog = false;
        }
        else
        {
            showAddDialog = true;
            showEducateDialog = false;
            showUpgradeDialog = false;
        }
    }
}
