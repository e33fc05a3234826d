// The build settings' scene list: build index, name and the code that builds each scene.
using UnityEngine;

public static class SceneTable
{
    /// <summary>
    /// Registers scenes 0 through 14 with no gaps. Code elsewhere goes by these numbers:
    /// SceneManager.LoadSceneAsync takes a build index, and AdManager tests for index 1.
    /// </summary>
    public static void RegisterAll()
    {
        EngineHost.RegisterScene(0, "IntroCutScene", MenuScenes.IntroCutScene);
        // Index 1 is the map. AdManager.ShowRewarded checks for build index 1 to choose the cookie
        // reward dialog over granting extra level time.
        EngineHost.RegisterScene(1, "GlobalMapChoose", MenuScenes.GlobalMapChoose);
        // The level indices here (2, 3, 4, 8, 9, 10, 12, 13) are the values of GameLevels, so
        // renumbering a level means changing both.
        EngineHost.RegisterScene(2, "EducationalLevel1", Levels.EducationalLevel1);
        EngineHost.RegisterScene(3, "EducationalLevel2", Levels.EducationalLevel2);
        EngineHost.RegisterScene(4, "Level5", Levels.Level5);
        EngineHost.RegisterScene(5, "Results", MenuScenes.Results);
        EngineHost.RegisterScene(6, "CharacterChoise", MenuScenes.CharacterChoise);
        EngineHost.RegisterScene(7, "FinalCutScene", MenuScenes.FinalCutScene);
        EngineHost.RegisterScene(8, "EducationalLevel3", Levels.EducationalLevel3);
        EngineHost.RegisterScene(9, "Level4", Levels.Level4);
        EngineHost.RegisterScene(10, "Level7", Levels.Level7);
        EngineHost.RegisterScene(11, "EncycloShop", MenuScenes.EncycloShop);
        EngineHost.RegisterScene(12, "Level6", Levels.Level6);
        EngineHost.RegisterScene(13, "Level8", Levels.Level8);
        EngineHost.RegisterScene(14, "SuperLevel", Levels.SuperLevel);
    }
}
