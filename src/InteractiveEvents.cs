/// <summary>
/// Super level events. None is 0 and the seven events are 1..7, the range drawn at random.
/// </summary>
public enum InteractiveEvents
{
    None,
    Madam,
    Walrus,
    King,
    UFO,
    Snow,
    Boxes,
    Cook
}
