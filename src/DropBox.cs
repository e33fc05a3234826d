/// <summary>
/// Empty: it only lets SpriteBehaviour's "using static DropBox;" stand.
/// </summary>
public static class DropBox
{
}
