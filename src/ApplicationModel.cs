/*
 * Keeps the last loaded game level in a static field shared across scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class ApplicationModel
{
    public static GameLevels LastLoadedGameLevel;
}
