// Stand-in for the Siaqodb object database (Sqo): a base class that gives a stored type its OID.
namespace Sqo
{
	public class SqoDataObject
	{
		public int OID { get; set; }
	}
}
