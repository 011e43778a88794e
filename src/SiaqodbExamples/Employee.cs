using System;
using Sqo.Attributes;

namespace SiaqodbExamples
{
    public class Employee
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime HireDate { get; set; }
		
		//the oid is free, must be a public property/field
		public int OID { get; set; }
		
		/// <summary>
		/// Links to a Company by its OID number rather than by holding a reference to the object.
		/// </summary>
		public int CompanyOID { get; set; }
		public int Age { get; set; }
		
		public override string ToString()
		{
			return this.FirstName+" "+this.LastName;
		}
    }
}
