// Stand-in for UnityScript.Lang.Array (the UnityScript runtime is not here): a growable list of objects, called members only.
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		List<object> m_items = new List<object>();

		public Array()
		{
		}

		public Array(IEnumerable items)
		{
			foreach (object item in items)
			{
				m_items.Add(item);
			}
		}

		public object this[int index]
		{
			get { return m_items[index]; }
			set { m_items[index] = value; }
		}

		// Setting a smaller length drops the tail; a larger one pads with nulls.
		public int length
		{
			get { return m_items.Count; }
			set
			{
				if (value < m_items.Count)
				{
					m_items.RemoveRange(value, m_items.Count - value);
				}
				while (m_items.Count < value)
				{
					m_items.Add(null);
				}
			}
		}

		public void Add(object value)
		{
			m_items.Add(value);
		}

		// Appends and returns the new length.
		public int push(object value)
		{
			m_items.Add(value);
			return m_items.Count;
		}

		// Inserts at the front and returns the new length.
		public int Unshift(object value)
		{
			m_items.Insert(0, value);
			return m_items.Count;
		}

		// Removes and returns the last element (null when empty).
		public object Pop()
		{
			if (m_items.Count == 0)
			{
				return null;
			}
			object last = m_items[m_items.Count - 1];
			m_items.RemoveAt(m_items.Count - 1);
			return last;
		}

		// A typed built-in array of the elements, each converted to the element type.
		public System.Array ToBuiltin(System.Type type)
		{
			System.Array result = System.Array.CreateInstance(type, m_items.Count);
			for (int i = 0; i < m_items.Count; i++)
			{
				result.SetValue(RuntimeServices.Coerce(m_items[i], type), i);
			}
			return result;
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}
}
