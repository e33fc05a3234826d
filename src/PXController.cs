using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the "x3" effect for a moment when a unit's triple performance starts.
/// </summary>
public class PXController : MonoBehaviour
{
    public GameObject Effect;
    public float ShowTime = 1f;

    public void ShowAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(showAnimation());
    }

    private IEnumerator showAnimation()
    {
        Effect.SetActive(true);
        yield return new WaitForSeconds(ShowTime);
        Effect.SetActive(false);
    }
}
