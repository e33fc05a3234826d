/// <summary>
/// Dialog portraits. Martin, Katie and Eugene are the character slots 1..3; MainData's default
/// character 1 is Martin.
/// </summary>
public enum Characters
{
    Player,
    Martin,
    Katie,
    Eugene,
    Teacher,
    Chief,
    Secretary,
    Exchange,
    TradeUnion
}
