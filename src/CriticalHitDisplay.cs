/// <summary>
/// Three display states with explicit values; None is zero, so it is the default.
/// </summary>
public enum CriticalHitDisplay
{
    None = 0,
    PlayerHit = 1,
    ComputerHit = 2,
}
