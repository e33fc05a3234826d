/*
 * Fills a message dialog's speaker name, body and OK caption with text in the language saved in
 * PlayerPrefs, falling back to English, and scrolls the text to the bottom. Pressing OK shows the
 * Arrow object and hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SLMessage : MonoBehaviour
{

    public Button OkBtn;
    public TextMeshProUGUI actorName, message, okText;

    public GameObject Arrow;

    public ScrollRect ScrollRect;

    MultiLang ML;

    // Use this for initialization
    void Start()
    {
        // A normalized vertical position of 0 is the bottom of the scroll range.
        ScrollRect.verticalNormalizedPosition = 0f;
        ML = new MultiLang();
        string lang;
        if (PlayerPrefs.HasKey("language"))
        {
            lang = PlayerPrefs.GetString("language");
        }
        else
        {
            lang = "English";
        }
        ML.SetLanguage(lang);
        actorName.text = ML.GetStringEx("Common_SECRETARY");
        message.text = ML.GetStringEx("SL_Warning");
        okText.text = ML.GetStringEx("Common_OK");
        OkBtn.onClick.AddListener(() =>
        {
            Arrow.SetActive(true);
            gameObject.SetActive(false);
        });
    }
}
