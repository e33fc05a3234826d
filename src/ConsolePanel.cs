/*
 * Shows a message by setting the text and then activating the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsolePanel : MonoBehaviour
{
    public Text Message;

    public void Show(string message)
    {
        Message.text = message;
        gameObject.SetActive(true);
    }
}
