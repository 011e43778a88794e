/// <summary>
/// Three AI command choices with fixed integer values zero through two.
/// </summary>
public enum AICommand
{
    AssistLeader = 0,
    OneOnOne = 1,
    Defend= 2
}
