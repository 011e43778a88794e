/// <summary>
/// Five status values numbered zero to four, with GettingCredit as the zero default.
/// </summary>
public enum FacebookStatus
{
    GettingCredit = 0,
    GettingFriend = 1,
    DeletingCredit = 2,
    SendingCredit = 3,
    Ready = 4,
}
