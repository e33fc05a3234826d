/*
 * Opens level 8. After a second it marks the quest passed, pans the camera to InteractiveExchange
 * and shows the first dialog. It then turns on unit selection and shows two more dialogs, 1 s and
 * 2 s apart. If GameLoop's totalOthers is zero when the last dialog appears, it adds a NervousKing
 * at the entrance with RoyalParticles attached to its unit object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSystem8 : MonoBehaviour
{
    List<Button> interactableButtons;
    WaitForSeconds
        waitForSeconds_05 = new WaitForSeconds(.5f),
        waitForSeconds_1 = new WaitForSeconds(1),
        waitForSeconds_2 = new WaitForSeconds(2),
        waitForSeconds_5 = new WaitForSeconds(5),
        waitForSeconds_20 = new WaitForSeconds(20),
        waitForSeconds_60 = new WaitForSeconds(60);

    public Transform InteractiveExchange;
    public GameObject RoyalParticles;

    static LevelSystem8 levelSystem;
    public static LevelSystem8 Instance { get { return levelSystem; } }

    void Awake()
    {
        if(levelSystem == null)
        {
            levelSystem = this;
        }
    }

    IEnumerator mainCoroutine()
    {
        yield return waitForSeconds_1;

        GameLoop.Instance.QuestPassed = true;

     
        Vector3 cameraGoal = InteractiveExchange.position;
        GameLoop.Instance.CameraPan.SetCameraGoal(cameraGoal);

        GameLoop.Instance.InfoDialog.Show(
            GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("First_Message_Level8") + "\n\n" + GameLoop.Instance.Castle.Capacity / 200 + "      <sprite=2>",
            GameLoop.Instance.ML.GetStringEx("Common_OK"),
            true
            );

        yield return waitForSeconds_1;

        GameLoop.Instance.UnitsCanBeSelected = true;

        GameLoop.Instance.InfoDialog.Show(
        GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
        GameLoop.Instance.ML.GetStringEx("Level8_Secretary1"),
        GameLoop.Instance.ML.GetStringEx("Common_OK"),
        true
        );

        yield return waitForSeconds_2;

        GameLoop.Instance.InfoDialog.Show(
        GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
        GameLoop.Instance.ML.GetStringEx("Level8_King1"),
        GameLoop.Instance.ML.GetStringEx("Common_OK"),
        true
        );

        if(GameLoop.Instance.totalOthers == 0)
        {
            // The particles are parented to the new unit's object, so they follow it.
            Employee king = GameLoop.Instance.UpgradeSystem.AddUnit(typeof(NervousKing), Destinations.Entrance.position);
            Instantiate(RoyalParticles, king.SpriteHandler.UnitObj.transform);
        }

        yield return null;
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(mainCoroutine());
        // This runs after the coroutine's first yield, so selection stays off until the coroutine
        // turns it on after its second wait.
        GameLoop.Instance.UnitsCanBeSelected = false;
    }
}
