/*
 * Lets foreach walk a java.util.Enumeration. The adapter holds a delegate, and every GetEnumerator
 * call returns a fresh wrapper, which calls the delegate on its first MoveNext to get a new
 * enumeration.
 */
using System;
using System.Collections;

namespace wr_Lib1.Zip
{
	public class EnumerationAdapter : IEnumerable
	{
		private EnumerationMethod m_Method;

		public EnumerationAdapter(EnumerationMethod method)
		{
			if (method == null) throw new ArgumentException();
			m_Method = method;
		}
		public IEnumerator GetEnumerator()
		{
			// We don't cache this because we are lazy, and the behavior
			// in the enumerator likely doesn't apply to the collection
			return new EnumerationWrapper(m_Method);
		}

		private class EnumerationWrapper : IEnumerator
		{
			private EnumerationMethod m_Method;
			private java.util.Enumeration m_Wrapped;
			private object m_Current;
			
			public EnumerationWrapper(EnumerationMethod method)
			{
				m_Method = method;
			}

			/// <summary>
			/// Holds null until MoveNext first finds an element.
			/// </summary>
			public object Current
			{
				get  { return m_Current; }
			}

			/// <summary>
			/// Fetches a new enumeration from the delegate, restarting from the first element; a
			/// null result throws.
			/// </summary>
			public void Reset()
			{
				m_Wrapped = m_Method();
				if (m_Wrapped == null) throw new InvalidOperationException();
			}

			public bool MoveNext()
			{
				if (m_Wrapped == null) Reset();
				bool hasMore = m_Wrapped.hasMoreElements();	
				if (hasMore) m_Current = m_Wrapped.nextElement();
				return hasMore;
			}
		}
	}
}
