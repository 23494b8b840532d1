// Stand-in for the Parse SDK's ParseCloud (the backend is not here): the server's cloud functions; only "getUtcTime" exists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseCloud
	{
		/// <summary>"getUtcTime" answers the server's clock as an ISO 8601 UTC string (or a DateTime when T is DateTime); any other name faults with ScriptFailed.</summary>
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			return ParseStore.Run(() => {
				if (name != "getUtcTime")
					throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\"");
				DateTime now = DateTime.UtcNow;
				object result;
				if (typeof(T) == typeof(DateTime))
					result = now;
				else if (typeof(T).IsAssignableFrom(typeof(string)))
					result = now.ToString("o", CultureInfo.InvariantCulture);
				else
					throw new ParseException(ParseException.ErrorCode.IncorrectType, "getUtcTime answers a string, not a " + typeof(T).Name + ".");
				return (T)result;
			});
		}
	}
}
