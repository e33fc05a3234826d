/*
 * A cut-scene step that, when executed, finds the active object named CutSceneBackgroundImage,
 * puts the stored sprite on its Image and returns the stored show time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeBackgroundImage : ICutSceneState
{
    private Sprite sprite;
    private Image backgroundImage;
    private float showTime;

    public ChangeBackgroundImage(Sprite sprite, float showTime)
    {
        this.sprite = sprite;
        this.showTime = showTime;
    }
    public float Execute()
    {
        backgroundImage = GameObject.Find("CutSceneBackgroundImage").GetComponent<Image>();

        backgroundImage.sprite = sprite;

        return showTime;
    }
}
