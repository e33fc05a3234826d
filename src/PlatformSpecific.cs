using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Input and GUI helpers that differ between touch screens and desktop.
/// </summary>
public static class PlatformSpecific
{
    /// <summary>
    /// The IMGUI windows are laid out for a screen 540 pixels high.
    /// </summary>
    public static float GUIScale
    {
        get { return Screen.height / 540f; }
    }

    public static bool TouchPhaseMovedOrStationary()
    {
        return Input.touchCount > 0 &&
            (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary);
    }

    /// <summary>
    /// True when the pointer, or the first touch, is over a UI object.
    /// </summary>
    public static bool IsPointerOverGameObjectEx()
    {
        if (EventSystem.current == null)
            return false;

        if (Input.touchCount > 0)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = Input.GetTouch(0).position;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            return results.Count > 0;
        }

        return EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Writes the pointer's (or first touch's) movement since the last frame, against the drag and
    /// scaled by speed, into xy[0] (x) and xy[1] (y).
    /// </summary>
    public static void GetAxisXY(float[] xy, float speed)
    {
        Vector2 delta = Input.touchCount > 0 ? Input.GetTouch(0).deltaPosition : new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        xy[0] = -delta.x * speed;
        xy[1] = -delta.y * speed;
    }
}
