/// <summary>
/// Holds four unsigned 32-bit values, A through D, as mutable value-type fields.
/// </summary>
struct ABCDStruct
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
