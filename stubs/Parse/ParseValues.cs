// Stand-in for the Parse backend's value handling: which values a row holds, how they compare, and how they are written to the server's file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Parse
{
	internal static class ParseValues
	{
		/// <summary>Throws ArgumentException for a value a row cannot hold.</summary>
		public static void Check(object v)
		{
			if (v == null || v is string || v is bool || v is DateTime || v is byte[] || v is ParseObject || IsNumber(v))
				return;
			if (v is IDictionary dict) {
				foreach (DictionaryEntry e in dict) {
					if (!(e.Key is string))
						throw new ArgumentException("Dictionary keys must be strings.");
					Check(e.Value);
				}
				return;
			}
			if (v is IList list) {
				foreach (object item in list)
					Check(item);
				return;
			}
			throw new ArgumentException("A Parse row cannot hold a value of type " + v.GetType().FullName + ".");
		}

		public static bool IsNumber(object v)
		{
			return v is int || v is long || v is double || v is float || v is short || v is byte
				|| v is sbyte || v is ushort || v is uint || v is ulong || v is decimal;
		}

		private static bool IsIntegral(object v)
		{
			return v is int || v is long || v is short || v is byte || v is sbyte || v is ushort || v is uint;
		}

		public static DateTime Utc(DateTime d)
		{
			if (d.Kind == DateTimeKind.Local)
				return d.ToUniversalTime();
			return DateTime.SpecifyKind(d, DateTimeKind.Utc);
		}

		/// <summary>The value as the server keeps it: a deep copy, dates in UTC, objects as pointers.</summary>
		public static object ToStored(object v)
		{
			if (v is DateTime d)
				return Utc(d);
			if (v is ParseObject po)
				return ParseObject.CreateWithoutData(po.ClassName, po.ObjectId);
			if (v is byte[] bytes)
				return bytes.Clone();
			if (v is string)
				return v;
			if (v is IDictionary dict) {
				Dictionary<string, object> copy = new Dictionary<string, object>();
				foreach (DictionaryEntry e in dict)
					copy[(string)e.Key] = ToStored(e.Value);
				return copy;
			}
			if (v is IList list) {
				List<object> copy = new List<object>();
				foreach (object item in list)
					copy.Add(ToStored(item));
				return copy;
			}
			return v;
		}

		/// <summary>A copy of a stored value for a client.</summary>
		public static object ToClient(object v)
		{
			return ToStored(v);
		}

		public static bool Equal(object a, object b)
		{
			if (a == null || b == null)
				return a == null && b == null;
			if (IsNumber(a) && IsNumber(b))
				return CompareNumbers(a, b) == 0;
			if (a is string sa && b is string sb)
				return string.Equals(sa, sb, StringComparison.Ordinal);
			if (a is DateTime da && b is DateTime db)
				return Utc(da) == Utc(db);
			if (a is bool ba && b is bool bb)
				return ba == bb;
			if (a is ParseObject pa && b is ParseObject pb)
				return pa.ClassName == pb.ClassName && pa.ObjectId != null && pa.ObjectId == pb.ObjectId;
			if (a is byte[] xa && b is byte[] xb)
				return ((IStructuralEquatable)xa).Equals(xb, StructuralComparisons.StructuralEqualityComparer);
			if (a is string || b is string)
				return false;
			if (a is IDictionary ma && b is IDictionary mb) {
				if (ma.Count != mb.Count)
					return false;
				foreach (DictionaryEntry e in ma)
					if (!mb.Contains(e.Key) || !Equal(e.Value, mb[e.Key]))
						return false;
				return true;
			}
			if (a is IList la && b is IList lb) {
				if (la.Count != lb.Count)
					return false;
				for (int i = 0; i < la.Count; i++)
					if (!Equal(la[i], lb[i]))
						return false;
				return true;
			}
			return false;
		}

		/// <summary>Sign of a compared with b, or null when the two cannot be ordered (different kinds).</summary>
		public static int? Compare(object a, object b)
		{
			if (a == null || b == null)
				return null;
			if (IsNumber(a) && IsNumber(b))
				return CompareNumbers(a, b);
			if (a is string sa && b is string sb)
				return Math.Sign(string.CompareOrdinal(sa, sb));
			if (a is DateTime da && b is DateTime db)
				return Utc(da).CompareTo(Utc(db));
			if (a is bool ba && b is bool bb)
				return ba.CompareTo(bb);
			return null;
		}

		private static int CompareNumbers(object a, object b)
		{
			if (IsIntegral(a) && IsIntegral(b))
				return Convert.ToInt64(a).CompareTo(Convert.ToInt64(b));
			return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
		}

		/// <summary>A total order for sorting: missing/null first, then numbers, strings, other values, booleans, dates.</summary>
		public static int OrderCompare(object a, object b)
		{
			int ra = Rank(a), rb = Rank(b);
			if (ra != rb)
				return ra.CompareTo(rb);
			int? c = Compare(a, b);
			return c ?? 0;
		}

		private static int Rank(object v)
		{
			if (v == null) return 0;
			if (IsNumber(v)) return 1;
			if (v is string) return 2;
			if (v is bool) return 4;
			if (v is DateTime) return 5;
			return 3;
		}

		public static string WriteDate(DateTime d)
		{
			return Utc(d).ToString("o", CultureInfo.InvariantCulture);
		}

		public static DateTime ReadDate(string s)
		{
			return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}

		/// <summary>Writes a value as {"t": type tag, "v": value} so a reload gives back the same type.</summary>
		public static void Encode(Utf8JsonWriter w, object v)
		{
			w.WriteStartObject();
			if (v == null) {
				w.WriteString("t", "null");
			} else if (v is string s) {
				w.WriteString("t", "string");
				w.WriteString("v", s);
			} else if (v is bool b) {
				w.WriteString("t", "bool");
				w.WriteBoolean("v", b);
			} else if (v is int i) {
				w.WriteString("t", "int");
				w.WriteNumber("v", i);
			} else if (IsIntegral(v)) {
				w.WriteString("t", "long");
				w.WriteNumber("v", Convert.ToInt64(v));
			} else if (IsNumber(v)) {
				double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
				w.WriteString("t", "double");
				if (double.IsFinite(d))
					w.WriteNumber("v", d);
				else
					w.WriteString("v", d.ToString("R", CultureInfo.InvariantCulture));
			} else if (v is DateTime dt) {
				w.WriteString("t", "date");
				w.WriteString("v", WriteDate(dt));
			} else if (v is byte[] bytes) {
				w.WriteString("t", "bytes");
				w.WriteBase64String("v", bytes);
			} else if (v is ParseObject po) {
				w.WriteString("t", "pointer");
				w.WriteString("class", po.ClassName);
				w.WriteString("v", po.ObjectId);
			} else if (v is IDictionary dict) {
				w.WriteString("t", "dict");
				w.WriteStartObject("v");
				foreach (DictionaryEntry e in dict) {
					w.WritePropertyName((string)e.Key);
					Encode(w, e.Value);
				}
				w.WriteEndObject();
			} else if (v is IList list) {
				w.WriteString("t", "list");
				w.WriteStartArray("v");
				foreach (object item in list)
					Encode(w, item);
				w.WriteEndArray();
			} else {
				throw new ArgumentException("Cannot write a value of type " + v.GetType().FullName + ".");
			}
			w.WriteEndObject();
		}

		public static object Decode(JsonElement e)
		{
			string t = e.GetProperty("t").GetString();
			JsonElement v;
			e.TryGetProperty("v", out v);
			switch (t) {
			case "null": return null;
			case "string": return v.GetString();
			case "bool": return v.GetBoolean();
			case "int": return v.GetInt32();
			case "long": return v.GetInt64();
			case "double":
				if (v.ValueKind == JsonValueKind.String)
					return double.Parse(v.GetString(), CultureInfo.InvariantCulture);
				return v.GetDouble();
			case "date": return ReadDate(v.GetString());
			case "bytes": return v.GetBytesFromBase64();
			case "pointer": return ParseObject.CreateWithoutData(e.GetProperty("class").GetString(), v.GetString());
			case "dict": {
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in v.EnumerateObject())
						dict[p.Name] = Decode(p.Value);
					return dict;
				}
			case "list": {
					List<object> list = new List<object>();
					foreach (JsonElement item in v.EnumerateArray())
						list.Add(Decode(item));
					return list;
				}
			}
			throw new FormatException("Unknown value type tag '" + t + "' in the server's file.");
		}
	}
}
