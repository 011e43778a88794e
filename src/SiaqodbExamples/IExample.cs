namespace SiaqodbExamples
{
    /// <summary>
    /// An example that can be run on its own. Log, which BaseExample supplies, receives what it reports.
    /// </summary>
    public interface IExample
    {
        WriteLine Log { get; set; }
        void Run();
    }
}
