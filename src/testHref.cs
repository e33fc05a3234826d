/*
 * Logs the name of each link clicked in the TextPic on the same object, subscribing while enabled
 * and unsubscribing when disabled.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

public class testHref : MonoBehaviour {

    public TextPic textPic;

    void Awake() {
        textPic = GetComponent<TextPic>();
    }

    void OnEnable() {
        textPic.onHrefClick.AddListener(OnHrefClick);
    }

    void OnDisable() {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    void OnHrefClick(string hrefName) {
        Debug.Log("Click on the " + hrefName);
    }
}
