/*
 * A cut-scene step that activates the passed object itself and keeps a reference for GetObject. It
 * puts its text into the first TextMeshProUGUI found on the object or its children and returns the
 * stored show time.
 */
using UnityEngine;
using TMPro;

public class ShowCutSceneObject : ICutSceneState
{
    private GameObject prefab;
    private string text;
    private GameObject cutSceneObject;
    private float showTime;

    public ShowCutSceneObject(GameObject prefab, string text, float showTime)
    {
        this.prefab = prefab;
        this.text = text;
        this.showTime = showTime;
    }

    /// <summary>
    /// Returns null until Execute has run.
    /// </summary>
    public GameObject GetObject()
    {
        return cutSceneObject;
    }

    public float Execute()
    {
        cutSceneObject = prefab;
        cutSceneObject.SetActive(true);

        TextMeshProUGUI textMeshProObject = cutSceneObject.GetComponentInChildren<TextMeshProUGUI>();

        if (textMeshProObject != null)
        {
            textMeshProObject.text = this.text;
        }
        else
        {
            Debug.Log("TextMeshPro not found");
        }

        return showTime;
    }
}
