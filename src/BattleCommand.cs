/// <summary>
/// Commands valued in hundreds; None is -1, so the default value zero matches no member.
/// </summary>
public enum BattleCommand
{
    None = -1,
    Charge = 100,
    Defense = 200,
    Attack = 300,
    DefenseBroken = 400,
}
