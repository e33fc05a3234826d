/*
 * Shows a two-line resource quest (food and cash against the teacher's required amount) and opens
 * the level with two timed secretary messages. Start caches the first image's colour, then polls
 * updateQuestInfo once a second and starts the intro coroutine. Each poll recolours both lines and
 * fires a one-time notice when both targets are met. After the quest is passed, a poll hides the
 * icons and cancels the polling.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Контроллер квеста фалванд-кукли
/// </summary>
public class QuestUIFCController : MonoBehaviour
{
    /// <summary>
    /// Ссылка на учителя
    /// </summary>
    public TeacherController Teacher;

    /// <summary>
    /// Ссылка на текст 1
    /// </summary>
    public Text QuestText1;

    /// <summary>
    /// Ссылка на картинку 1
    /// </summary>
    public Image QuestImage1;

    /// <summary>
    /// Ссылка на текст 2
    /// </summary>
    public Text QuestText2;

    /// <summary>
    /// Ссылка на картинку 2
    /// </summary>
    public Image QuestImage2;

    /// <summary>
    /// Базовый цвет картинки.
    /// </summary>
    Color primaryQuestImageColor;

    /// <summary>
    /// Отображать разово сообщение об успехе.
    /// </summary>
    bool noted = false;

    /// <summary>
    /// Обновляет информацию о квесте
    /// </summary>
    void updateQuestInfo()
    {
        if (!GameLoop.Instance.QuestPassed)
        {
            // Amounts are divided by 100 for display, so food 2500 against a requirement of 5000
            // reads "25/50"; the cash line below works the same way.
            QuestText1.text = GameLoop.Instance.Storage.Food / 100 + "/" + Teacher.RequiredGoldAndFood / 100;
            if (GameLoop.Instance.Storage.Food >= Teacher.RequiredGoldAndFood)
                QuestImage1.color = Color.green;
            else
                QuestImage1.color = primaryQuestImageColor;
            QuestText2.text = GameLoop.Instance.Storage.Cash / 100 + "/" + Teacher.RequiredGoldAndFood / 100;
            if (GameLoop.Instance.Storage.Cash >= Teacher.RequiredGoldAndFood)
                QuestImage2.color = Color.green;
            else
                QuestImage2.color = primaryQuestImageColor;
            // The noted flag makes the success dialog appear once, even though this check runs
            // every second while both targets stay met.
            if (noted == false && GameLoop.Instance.Storage.Food >= Teacher.RequiredGoldAndFood && GameLoop.Instance.Storage.Cash >= Teacher.RequiredGoldAndFood)
            {
                GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"), GameLoop.Instance.ML.GetStringEx("EducationalLevel3_Secretary7"), GameLoop.Instance.ML.GetStringEx("Common_OK"), true);
                noted = true;
            }
        }
        else
        {
            // Once the quest is passed the icons are hidden and the once-a-second invoke is
            // stopped, so this branch normally does its work a single time.
            if (QuestImage1.gameObject.activeSelf == true || QuestImage2.gameObject.activeSelf == true)
            {
                QuestImage1.gameObject.SetActive(false);
                QuestImage2.gameObject.SetActive(false);
                CancelInvoke("updateQuestInfo");
            }
        }
    }

    /// <summary>
    /// Корутин для 1 шага 1 уровня
    /// </summary>
    IEnumerator showIntro()
    {
        yield return new WaitForSeconds(1.0f);
        // The first dialog appends the castle capacity divided by 200 next to a sprite tag.
        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("First_Message_Level5") + "\n\n" + GameLoop.Instance.Castle.Capacity / 200 + "      <sprite=2>",
            GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return new WaitForSeconds(2.0f);

        GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY"),
            GameLoop.Instance.ML.GetStringEx("Level5_main_intro"),
            GameLoop.Instance.ML.GetStringEx("Common_OK"), true);

        yield return null;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Cached before the first invoke so the non-green branches can restore the image's
        // original colour.
        primaryQuestImageColor = QuestImage1.color;

        // Zero delay runs the first update at once and then every second; the method is named by
        // string here and in CancelInvoke, so a rename must change both.
        InvokeRepeating("updateQuestInfo", 0.0f, 1.0f);
        StartCoroutine(showIntro());
    }
}
