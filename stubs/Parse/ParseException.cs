// Stand-in for the Parse SDK's ParseException (the backend is not here): an error with its code.
using System;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			ConnectionFailed = 100,
			ObjectNotFound = 101,
			IncorrectType = 111,
			ScriptFailed = 141
		}

		public ErrorCode Code { get; private set; }

		public ParseException(ErrorCode code, string message) : this(code, message, null)
		{
		}

		public ParseException(ErrorCode code, string message, Exception cause) : base(message, cause)
		{
			Code = code;
		}
	}
}
