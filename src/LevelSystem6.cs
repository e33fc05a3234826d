/*
 * Sets up level 6. One coroutine marks the quest passed, then after 2 seconds sets the yell
 * success chance to 50 and drops one box. Another shows two secretary dialogs and then spawns a
 * box every 20 seconds without end. A per-second check shows CollectedGears against
 * GearsRequirement on the quest icon and turns it green once the count is reached, until
 * Tutorial2QuestPassed hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSystem6 : MonoBehaviour
{
    WaitForSeconds
        waitForSeconds_05 = new WaitForSeconds(.5f),
        waitForSeconds_1 = new WaitForSeconds(1),
        waitForSeconds_2 = new WaitForSeconds(2),
        waitForSeconds_5 = new WaitForSeconds(5),
        waitForSeconds_20 = new WaitForSeconds(20),
        waitForSeconds_60 = new WaitForSeconds(60);

    public GameObject BoxPrefab;
    public Text GearsText;

    /// <summary>
    /// Public counter read by updateGearsInfo; nothing in this class changes it.
    /// </summary>
    public int CollectedGears;
    public int GearsRequirement = 5;

    public Text QuestText;
    public Image QuestImage;
    Color primaryQuestImageColor;

    static LevelSystem6 levelSystem;
    public static LevelSystem6 Instance { get { return levelSystem; } }

    void Awake()
    {
        if(levelSystem == null)
        {
            levelSystem = this;
        }
    }

    /// <summary>
    /// Timeline: dialogs at 2 s and 4 s, then the first looped box 20 s after the second dialog, at
    /// about 24 s. The loop ends only when the object is destroyed or deactivated.
    /// </summary>
    IEnumerator dispatchRandomCubes()
    {
        yield return waitForSeconds_2;
        GameLoop.Instance.InfoDialog.Show(
           GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
           GameLoop.Instance.ML.GetStringEx("First_Message_Level6") + "\n\n" + GameLoop.Instance.Castle.Capacity / 200 + "      <sprite=2>",
           GameLoop.Instance.ML.GetStringEx("Common_OK"),
           true
           );
        yield return waitForSeconds_2;
        GameLoop.Instance.InfoDialog.Show(
           GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
           GameLoop.Instance.ML.GetStringEx("Level6_Secretary1"),
           GameLoop.Instance.ML.GetStringEx("Common_OK"),
           true
           );

        while(true)
        {
            yield return new WaitForSeconds(20);

            Instantiate(BoxPrefab);
        }
    }

    IEnumerator setUpLevel()
    {
        GameLoop.Instance.QuestPassed = true;
        yield return waitForSeconds_2;
        GameLoop.Instance.ActionsUIController.EffectsController.YellSuccessChance = 50;
        if(BoxPrefab != null)
        {
            Instantiate(BoxPrefab);
        }
    }

    /// <summary>
    /// With the default requirement, 3 gears shows 3/5 in the original color, and 5 or more turns
    /// the icon green. Once the quest has passed, the icon is hidden and this repeat cancels
    /// itself.
    /// </summary>
    void updateGearsInfo()
    {
        if(!GameLoop.Instance.Tutorial2QuestPassed)
        {
            QuestText.text = CollectedGears + "/" + GearsRequirement;

            if (CollectedGears >= GearsRequirement)
            {
                QuestImage.color = Color.green;
            }
            else
            {
                QuestImage.color = primaryQuestImageColor;
            }
        }
        else
        {
            if (QuestImage.gameObject.activeSelf)
            {
                QuestImage.gameObject.SetActive(false);
                CancelInvoke("updateGearsInfo");
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(setUpLevel());
        StartCoroutine(dispatchRandomCubes());
        primaryQuestImageColor = QuestImage.color;
        InvokeRepeating("updateGearsInfo", 0f, 1f);
    }
}
