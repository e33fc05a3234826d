/// <summary>
/// The levels; each value is the scene's build index.
/// </summary>
public enum GameLevels
{
    EducationalLevel1 = 2,
    EducationalLevel2 = 3,
    Level5 = 4,
    EducationalLevel3 = 8,
    Level4 = 9,
    Level7 = 10,
    Level6 = 12,
    Level8 = 13
}
