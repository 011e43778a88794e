namespace SiaqodbExamples
{
    /// <summary>
    /// An enum field value for BigClass, which defaults to Two.
    /// </summary>
    public enum TestEnum
    {
        One,
        Two,
        Three
    }
}
