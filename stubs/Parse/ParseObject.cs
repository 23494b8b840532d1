// Stand-in for the Parse SDK's ParseObject (the backend is not here): a row of a class, saved to and deleted from the in-process server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject : IEnumerable<KeyValuePair<string, object>>
	{
		private Dictionary<string, object> m_data = new Dictionary<string, object>();
		private readonly HashSet<string> m_changed = new HashSet<string>();
		private readonly HashSet<string> m_removed = new HashSet<string>();

		public string ClassName { get; private set; }
		public string ObjectId { get; set; }
		public DateTime? CreatedAt { get; private set; }
		public DateTime? UpdatedAt { get; private set; }

		public ParseObject(string className)
		{
			if (string.IsNullOrEmpty(className))
				throw new ArgumentException("A ParseObject needs a class name.");
			ClassName = className;
		}

		/// <summary>A pointer to the row className/objectId; setting keys and saving it updates only those keys.</summary>
		public static ParseObject CreateWithoutData(string className, string objectId)
		{
			ParseObject po = new ParseObject(className);
			po.ObjectId = objectId;
			return po;
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		private static bool IsReserved(string key)
		{
			return key == "objectId" || key == "createdAt" || key == "updatedAt";
		}

		public object this[string key] {
			get {
				object value;
				if (!m_data.TryGetValue(key, out value))
					throw new KeyNotFoundException("The ParseObject has no key '" + key + "'.");
				return value;
			}
			set {
				if (string.IsNullOrEmpty(key) || IsReserved(key))
					throw new ArgumentException("'" + key + "' cannot be set on a ParseObject.");
				ParseValues.Check(value);
				m_data[key] = value;
				m_changed.Add(key);
				m_removed.Remove(key);
			}
		}

		public bool TryGetValue<T>(string key, out T result)
		{
			object value;
			if (m_data.TryGetValue(key, out value) && TryConvert(value, out result))
				return true;
			result = default(T);
			return false;
		}

		private static bool TryConvert<T>(object value, out T result)
		{
			result = default(T);
			if (value is T t) {
				result = t;
				return true;
			}
			if (value == null)
				return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (ParseValues.IsNumber(value) && (target.IsPrimitive || target == typeof(decimal)) && target != typeof(bool) && target != typeof(char)) {
				try {
					result = (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
					return true;
				} catch (OverflowException) {
					return false;
				}
			}
			return false;
		}

		public ICollection<string> Keys {
			get { return m_data.Keys; }
		}

		public void Remove(string key)
		{
			if (m_data.Remove(key) || ObjectId != null) {
				m_changed.Remove(key);
				m_removed.Add(key);
			}
		}

		/// <summary>Inserts the row (new objectId, createdAt) or writes the changed and removed keys into the existing row.</summary>
		public Task SaveAsync()
		{
			// Unlike the Parse SDK, nothing is sent over a network. The save finishes on the
			// caller's thread before the task is returned, including first saving any unsaved
			// objects held in the values, and the whole server file is rewritten on each save.
			return ParseStore.Run(() => {
				Save();
				return true;
			});
		}

		internal void Save()
		{
			foreach (object value in m_data.Values)
				SaveNewPointers(value);
			DateTime now = DateTime.UtcNow;
			ParseRow row;
			if (ObjectId == null) {
				row = new ParseRow();
				row.ClassName = ClassName;
				row.ObjectId = ParseStore.NewId(ClassName);
				row.CreatedAt = now;
				foreach (KeyValuePair<string, object> field in m_data)
					row.Data[field.Key] = ParseValues.ToStored(field.Value);
				ParseStore.Rows(ClassName).Add(row);
			} else {
				row = ParseStore.Find(ClassName, ObjectId);
				if (row == null)
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + ClassName + " row with objectId " + ObjectId + ".");
				foreach (string key in m_changed)
					row.Data[key] = ParseValues.ToStored(m_data[key]);
				foreach (string key in m_removed)
					row.Data.Remove(key);
			}
			row.UpdatedAt = now;
			ParseStore.Write();
			Load(row);
		}

		private static void SaveNewPointers(object value)
		{
			if (value is ParseObject po) {
				if (po.ObjectId == null)
					po.Save();
			} else if (value is IDictionary dict) {
				foreach (object item in dict.Values)
					SaveNewPointers(item);
			} else if (value is IList list && !(value is byte[])) {
				foreach (object item in list)
					SaveNewPointers(item);
			}
		}

		public Task DeleteAsync()
		{
			// As with SaveAsync here, the delete and the rewrite of the whole file are done before
			// the task is returned.
			return ParseStore.Run(() => {
				ParseRow row = ParseStore.Find(ClassName, ObjectId);
				if (row == null)
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + ClassName + " row with objectId " + ObjectId + ".");
				ParseStore.Rows(ClassName).Remove(row);
				ParseStore.Write();
				return true;
			});
		}

		/// <summary>Takes the row's values.</summary>
		internal void Load(ParseRow row)
		{
			ObjectId = row.ObjectId;
			CreatedAt = row.CreatedAt;
			UpdatedAt = row.UpdatedAt;
			m_data = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> field in row.Data)
				m_data[field.Key] = ParseValues.ToClient(field.Value);
			m_changed.Clear();
			m_removed.Clear();
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return m_data.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
