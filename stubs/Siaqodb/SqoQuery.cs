// Stand-in for the Siaqodb object database (Sqo): the query that Siaqodb.Cast<T>() returns, with a
// Where of its own so that callers filter with an expression tree without importing System.Linq.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Sqo
{
	public class SqoQuery<T> : IEnumerable<T>
	{
		readonly IQueryable<T> source;

		public SqoQuery(IQueryable<T> source)
		{
			this.source = source;
		}

		public SqoQuery<T> Where(Expression<Func<T, bool>> predicate)
		{
			return new SqoQuery<T>(Queryable.Where(source, predicate));
		}

		public IEnumerator<T> GetEnumerator()
		{
			return source.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
