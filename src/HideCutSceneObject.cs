/*
 * A cut-scene step that deactivates the given object when executed and returns the stored show
 * time.
 */
using UnityEngine;

public class HideCutSceneObject : ICutSceneState
{
    private GameObject sceneObject;
    private float showTime;

    public HideCutSceneObject(GameObject go, float showTime)
    {
        sceneObject =  go;
        this.showTime = showTime;
    }

    public float Execute()
    {
        sceneObject.SetActive(false);

        return showTime;
    }
}
