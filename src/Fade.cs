/// <summary>
/// Two fade directions; In takes implicit value zero and is the default.
/// </summary>
public enum Fade
{
    In,
    Out,
}
