/*
 * Forwards UI speed-up toggles, one per speed level, straight to the matching GameLoop.Instance
 * method.
 */
using UnityEngine;
using UnityEngine.UI;

public class FastForwardController : MonoBehaviour {
    public void SpeedUp(bool speedUp)
    {
        GameLoop.Instance.SpeedUp(speedUp);
    }
    public void SpeedUp3(bool speedUp)
    {
        GameLoop.Instance.SpeedUp3(speedUp);
    }
    public void SpeedUp5(bool speedUp)
    {
        GameLoop.Instance.SpeedUp5(speedUp);
    }
}
