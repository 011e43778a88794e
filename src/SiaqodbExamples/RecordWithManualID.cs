/*
 * Holds an OID, a name and a Guid ID backed by the private field _id, which the UseVariable
 * attribute names.
 */
using System;
using Sqo.Attributes;


namespace SiaqodbExamples
{
    public class RecordWithManualID
    {
        public int OID { get; set; }
      
        private Guid _id;
        [UseVariable("_id")]
        public Guid ID { get { return _id; } set { _id = value; } }
        public string Name { get; set; }
    }

}
