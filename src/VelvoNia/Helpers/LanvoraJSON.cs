/*
 * Turns values into JSON text and back; decoding walks the parsed document recursively into plain
 * dictionaries, lists, strings, doubles, booleans and nulls, and turns any parse failure into
 * null.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace VelvoNia.Helpers
{
	/// <summary>
	/// The project's JSON helper, handing on to System.Text.Json.
	/// Objects decode as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt; and every
	/// number as double.
	/// </summary>
	public static class LanvoraJSON
	{
		public static string jsonEncode(object value)
		{
			return JsonSerializer.Serialize(value);
		}

		/// <summary>
		/// Null when the text is not JSON.
		/// </summary>
		public static object jsonDecode(string json)
		{
			try
			{
				// The document is disposed once ToObject has copied every value out, so the result
				// keeps no reference to it.
				using (JsonDocument doc = JsonDocument.Parse(json))
					return ToObject(doc.RootElement);
			}
			catch (Exception)
			{
				// A null argument also lands here, since Parse throws on it.
				return null;
			}
		}

		public static Dictionary<string, object> dictionaryFromJson(string json)
		{
			// Any root that is not an object also gives null, e.g. "[1]".
			return jsonDecode(json) as Dictionary<string, object>;
		}

		public static T parseEnum<T>(string value)
		{
			// Matches names ignoring case; an unknown name throws instead of returning a default.
			return (T)Enum.Parse(typeof(T), value, true);
		}

		private static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					// A repeated key keeps its last value: {"a":1,"a":2} gives a = 2.0.
					foreach (JsonProperty property in element.EnumerateObject())
						dictionary[property.Name] = ToObject(property.Value);
					return dictionary;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					// Integers above 2^53 may lose precision here.
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
