/*
 * Plain object with an OID, a Guid ID and a name, all auto-properties.
 */
using System;

namespace SiaqodbExamples
{
    public class POCOSimple
    {
        public int OID { get; set; }
        public Guid ID { get; set; }
        public string Name { get; set; }
    }

}
