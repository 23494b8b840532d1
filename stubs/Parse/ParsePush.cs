// Stand-in for Parse push notifications (the backend is not here): each push is recorded as a row of class "Push".
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParsePush
	{
		/// <summary>Records a push to the device tokens as a "Push" row with keys "tokens" (list of strings), "text" and "type".</summary>
		public static Task SendAsync(IEnumerable<string> tokens, string text, string type)
		{
			ParseObject push = new ParseObject("Push");
			List<object> list = new List<object>();
			if (tokens != null)
				foreach (string token in tokens)
					list.Add(token);
			push["tokens"] = list;
			push["text"] = text;
			push["type"] = type;
			return push.SaveAsync();
		}
	}
}
