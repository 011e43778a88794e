/*
 * Plain company record for the examples; Employee objects point at a company through CompanyOID.
 */
namespace SiaqodbExamples
{
    public class Company
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
		
		//the oid is free
		public int OID { get; set; }
    }
}
