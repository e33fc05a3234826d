using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The map's main menu window. Loads a scene in the background while a progress bar fills.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    public Slider ProgressBar;

    public void LoadSceneWithProgressBar(int buildIndex)
    {
        StartCoroutine(loadScene(buildIndex));
    }

    private IEnumerator loadScene(int buildIndex)
    {
        ProgressBar.gameObject.SetActive(true);
        AsyncOperation operation = SceneManager.LoadSceneAsync(buildIndex);
        while (!operation.isDone)
        {
            ProgressBar.value = operation.progress;
            yield return null;
        }
    }
}
