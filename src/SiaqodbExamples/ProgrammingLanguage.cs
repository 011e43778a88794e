namespace SiaqodbExamples
{
    /// <summary>
    /// The language a Developer works in.
    /// </summary>
    public enum ProgrammingLanguage
    {
        CSharp,
        VBNet,
        Java,
        Cpp
    }
}
