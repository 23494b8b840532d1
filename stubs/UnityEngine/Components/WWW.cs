// Stand-in for UnityEngine's WWW (the engine is not here): a request over the machine's HTTP client, started at once,
// to a host the start has pointed at this machine; any other host, or any host while the device has no network, fails with an error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : CustomYield
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		// The device's hosts file: a host the code names, pointed at another address ("http://127.0.0.1:8080") by the start.
		public static readonly Dictionary<string, string> s_hosts = new Dictionary<string, string>();
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Uri uri;
			string to;
			if (Application.internetReachability == NetworkReachability.NotReachable)
				m_error = "No internet connection";
			else if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !s_hosts.TryGetValue(uri.Host, out to))
				m_error = "Cannot resolve destination host";
			else
				url = to.TrimEnd('/') + uri.PathAndQuery;
			// The request is made at once: the frame waits for its answer, so a script sees it done on its next check.
			m_task = m_error != null ? Task.CompletedTask : Task.Run(() => Run(url, postData, headers));
			m_task.Wait();
		}

		async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
					req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage resp = await s_client.SendAsync(req).ConfigureAwait(false))
				{
					m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if ((int)resp.StatusCode >= 400)
						m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
			}
		}

		internal override bool IsDone { get { return m_task.IsCompleted; } }

		public bool isDone { get { return m_task.IsCompleted; } }
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }

		public string text
		{
			get { return isDone ? Encoding.UTF8.GetString(m_bytes) : string.Empty; }
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex != null && isDone && m_bytes.Length > 0)
				tex.LoadImage(m_bytes);
		}
	}
}
