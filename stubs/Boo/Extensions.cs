// Stand-in for UnityScript.Lang.Extensions (the UnityScript runtime is not here): the `.length` of built-in arrays.
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(System.Array a)
		{
			return a.Length;
		}
	}
}
