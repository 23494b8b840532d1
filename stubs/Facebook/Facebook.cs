// Stand-in for the Facebook SDK's namespace Facebook (the SDK is not here): HttpMethod and the callback delegates.
namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST
	}

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate(FBResult result);
}
