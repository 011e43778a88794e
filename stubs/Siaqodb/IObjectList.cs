// Stand-in for the Siaqodb object database (Sqo): the list of objects that Siaqodb.LoadAll<T>() returns.
using System.Collections.Generic;

namespace Sqo
{
	public interface IObjectList<T> : IList<T>
	{
	}

	class ObjectList<T> : List<T>, IObjectList<T>
	{
	}
}
