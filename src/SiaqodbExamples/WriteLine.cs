namespace SiaqodbExamples
{
    /// <summary>
    /// Where an example writes one line of its output.
    /// </summary>
    public delegate void WriteLine(string message);
}
