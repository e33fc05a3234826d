/// <summary>
/// Animator triggers of the units; each name is the trigger name. Blank means "none saved".
/// </summary>
public enum AnimationParameters
{
    Blank,
    Stand,
    Walk,
    Work,
    WorkSleep,
    StandSleep,
    FuryStart,
    FuryStop,
    Kidnapping,
    ActionsFeed,
    ActionsPay,
    ActionsYell,
    ActionsCandy,
    ActionsCoffee,
    ActionsKiss,
    ActionsKick,
    ActionsEnergyDrink,
    ActionsReward,
    ActionsThunder,
    ActionsHypnosis,
    ActionsVampire,
    ActionsVampireEnd
}
