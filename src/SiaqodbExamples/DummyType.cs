/*
 * Minimal stored type with just an OID and a Name.
 */
namespace SiaqodbExamples
{
    class DummyType
    {
        public int OID { get; set; }
        public string Name { get; set; }
        
    }
}
