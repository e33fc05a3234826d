using UnityEngine;

/// <summary>
/// The pause menu. Its buttons call Resume, Restart and Quit.
/// </summary>
public class PauseDialogController : MonoBehaviour
{
    public void Show()
    {
        GameLoop.Instance.Pause();
        gameObject.SetActive(true);
    }

    public void Resume()
    {
        gameObject.SetActive(false);
        GameLoop.Instance.Resume();
    }

    public void Restart()
    {
        gameObject.SetActive(false);
        GameLoop.Instance.Restart();
    }

    public void Quit()
    {
        gameObject.SetActive(false);
        GameLoop.Instance.Quit();
    }
}
