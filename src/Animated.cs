/// <summary>
/// Two-state flag where True takes implicit value zero, so default(Animated) is True.
/// </summary>
public enum Animated
{
    True,
    False
}
