// Stand-in for UnityScript.Lang.UnityRuntimeServices (the UnityScript runtime is not here): the `for (x in coll)` helpers.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		static readonly IEnumerator s_empty = new ListEnumerator(new object[0]);

		// An enumerator that yields nothing.
		public static IEnumerator EmptyEnumerator
		{
			get { return s_empty; }
		}

		// Enumerates a collection (a list by index, so Update can write back), or yields a single
		// non-collection value once. Null yields nothing.
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null)
			{
				return s_empty;
			}
			IList list = obj as IList;
			if (list != null)
			{
				return new ListEnumerator(list);
			}
			IEnumerable enumerable = obj as IEnumerable;
			if (enumerable != null)
			{
				return enumerable.GetEnumerator();
			}
			IEnumerator enumerator = obj as IEnumerator;
			if (enumerator != null)
			{
				return enumerator;
			}
			return new ListEnumerator(new object[] { obj });
		}

		// Writes the loop variable back into the list at the current position when the enumerator
		// came from GetEnumerator over a writable list; otherwise does nothing.
		public static void Update(IEnumerator enumerator, object newValue)
		{
			ListEnumerator e = enumerator as ListEnumerator;
			if (e != null)
			{
				e.SetCurrent(newValue);
			}
		}

		class ListEnumerator : IEnumerator
		{
			IList m_list;
			int m_index = -1;

			public ListEnumerator(IList list)
			{
				m_list = list;
			}

			public object Current
			{
				get
				{
					if (m_index < 0 || m_index >= m_list.Count)
					{
						throw new System.InvalidOperationException("Enumeration has not started or has finished.");
					}
					return m_list[m_index];
				}
			}

			public bool MoveNext()
			{
				if (m_index < m_list.Count)
				{
					m_index++;
				}
				return m_index < m_list.Count;
			}

			public void Reset()
			{
				m_index = -1;
			}

			public void SetCurrent(object value)
			{
				if (m_list.IsReadOnly || m_index < 0 || m_index >= m_list.Count)
				{
					return;
				}
				if (!object.ReferenceEquals(m_list[m_index], value))
				{
					m_list[m_index] = value;
				}
			}
		}
	}
}
