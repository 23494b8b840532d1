// Stand-in for the Facebook SDK's FB and FBResult (the SDK is not here): a sign-in service that is never logged in; every request answers an error.
using System.Collections.Generic;
using Facebook;
using UnityEngine;

/// <summary>
/// Answers every request at once: Init calls its callback before returning, and Login, API,
/// AppRequest and Feed hand theirs an error result synchronously, where the Facebook SDK answers
/// later over the network.
/// </summary>
public sealed class FBResult
{
	string m_text;
	string m_error;

	public FBResult(string text, string error)
	{
		m_text = text;
		m_error = error;
	}

	public string Text
	{
		get { return m_text; }
	}

	public string Error
	{
		get { return m_error; }
	}

	public Texture2D Texture
	{
		get { return null; }
	}
}

public static class FB
{
	const string c_not_logged_in = "Facebook is not available: not logged in";

	public static bool IsLoggedIn
	{
		get { return false; }
	}

	public static string UserId
	{
		get { return string.Empty; }
	}

	public static string AccessToken
	{
		get { return string.Empty; }
	}

	public static string AppId
	{
		get { return string.Empty; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Fail(callback);
	}

	public static void Logout()
	{
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		Fail(callback);
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		Fail(callback);
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		Fail(callback);
	}

	static void Fail(FacebookDelegate callback)
	{
		if (callback != null)
			callback(new FBResult(string.Empty, c_not_logged_in));
	}
}
