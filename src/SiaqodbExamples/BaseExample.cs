/*
 * Gives each example a settable Log of type WriteLine for output.
 */
namespace SiaqodbExamples
{
    class BaseExample
    {
        public WriteLine Log { get; set; }
        
    }
}
