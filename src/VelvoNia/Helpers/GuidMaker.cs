/*
 * Builds random identifiers in the 8-4-4-4-12 layout from lowercase hex characters drawn with a
 * cryptographic generator, and logs each one.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace VelvoNia.Helpers
{
	public static class GuidMaker
	{
		private static RandomNumberGenerator random = RandomNumberGenerator.Create();
		private static string chars ="abcdef0123456789";

	    public static string GetUniqueID()
	    {
			string guid = s4() + s4() + '-' + s4() + '-' + s4() + '-' + s4() + '-' + s4() + s4() + s4();
			Logger.LogInfo(guid);
			return guid;
	    }
		
		private static string s4()
		{
			string result = string.Empty;
			byte[] buffer = new byte[1];
			for (int i = 0; i < 4; i++)
			{
				random.GetBytes(buffer);
				// 256 is a multiple of 16, so each character is equally likely.
				result += chars[buffer[0] % chars.Length];
			}
			
			return result;
		}
	}
}
