/*
 * An Employee subtype that adds a programming language and years of experience.
 */
namespace SiaqodbExamples
{
    public class Developer:Employee
    {
        public ProgrammingLanguage DevelopIn { get; set; }
        public int YearsExperience { get; set; }
    }
}
