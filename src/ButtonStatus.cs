/// <summary>
/// ボタンの表示状態
/// </summary>
public enum ButtonStatus
{
    /// <summary>
    /// Ready is 0, so a new field of this type starts as Ready.
    /// </summary>
    Ready = 0,
    Starting = 1,
    Waiting = 2,
}
