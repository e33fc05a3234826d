/// <summary>
/// One step of a cut scene. Execute runs it and returns the seconds to hold it.
/// </summary>
public interface ICutSceneState
{
    float Execute();
}
