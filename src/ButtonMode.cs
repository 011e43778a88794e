/// <summary>
/// ボタンの処理の種類
/// </summary>
public enum ButtonMode
{
    /// <summary>
    /// No values are given, so members are numbered from zero in declared order, with None as zero.
    /// </summary>
    None,
    Showing,
    Hiding,
    HidingLeft,
    HidingRight,
    Switching,
    Hided,
    Showed,
}
