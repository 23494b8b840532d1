// The device and the scene loader of the start: levels are built by Levels, commands drive Input, NGUI clicks and frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public static class Host
{
	public const string PACKAGE_NAME = "example.game_studio.planeshooter";

	public static void Boot(string dataFolder, string serverFolder)
	{
		Engine.Reset();
		// The device is an Android phone, as the build is (PlatformUtils.IsAndroid): touches steer the plane.
		Application.platform = RuntimePlatform.Android;
		// The app's package name, as its activity answers it (a name of this project's own).
		AndroidJavaObject.s_package_name = PACKAGE_NAME;
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = Path.GetFullPath(dataFolder);
		Parse.ParseClient.ServerFolder = Path.GetFullPath(serverFolder ?? Path.Combine(dataFolder, "..", "server"));
		Debug.s_log = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		Levels.Register();
		Engine.LoadLevelNow(0);
	}

	// The requests the responder has answered, by path and query ("/www.google-analytics.com/collect?..."), the game's
	// analytics hits among them.
	public static readonly List<string> s_requests = new List<string>();
	static HttpListener s_net;
	static string s_address;
	static string s_location;
	// The device's location (--country CC): www.geoplugin.net answers from this machine with that country; with none the
	// lookup fails.
	public static string s_country;

	// The device's network: the hosts the connection check pings and, with a location, the geolocation service point at a
	// responder on this machine, so the game, whose server is the Parse stand-in, counts as online.
	public static void GoOnline()
	{
		if (s_net == null)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			s_address = "http://127.0.0.1:" + port + "/";
			s_net = new HttpListener();
			s_net.Prefixes.Add(s_address);
			s_net.Start();
			s_net.BeginGetContext(Answer, null);
		}
		// The responder answers each host under its name ("http://127.0.0.1:port/www.geoplugin.net/json.gp").
		s_location = s_country == null ? null : GeoPlugin.Answer(s_country);
		foreach (string host in new[] { "www.google-analytics.com", "www.game-studio.example", GeoPlugin.Name })
			WWW.s_hosts[host] = s_address + host;
		if (s_location == null)
			WWW.s_hosts.Remove(GeoPlugin.Name);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	// The device's network on or off (--offline, the command "network on|off"): off, every WWW request fails and the Parse
	// stand-in cannot be reached.
	public static void SetNetwork(bool on)
	{
		if (on)
			GoOnline();
		else
			Application.internetReachability = NetworkReachability.NotReachable;
		Parse.ParseClient.Offline = !on;
	}

	static void Answer(IAsyncResult ar)
	{
		HttpListenerContext ctx = s_net.EndGetContext(ar);
		s_net.BeginGetContext(Answer, null);
		lock (s_requests)
			s_requests.Add(ctx.Request.RawUrl);
		byte[] body = Encoding.ASCII.GetBytes(ctx.Request.Url.AbsolutePath.StartsWith("/" + GeoPlugin.Name + "/") ? s_location : "ok");
		ctx.Response.OutputStream.Write(body, 0, body.Length);
		ctx.Response.Close();
	}

	public static void RunFrames(int n)
	{
		for (int i = 0; i < n && !Engine.s_quit; i++)
			Engine.Frame();
	}

	// Runs one command of the device and answers with what the screen shows after it.
	public static string Command(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		switch (parts[0])
		{
			case "frames":
				RunFrames(parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1);
				break;
			case "tap":
				Input.QueueTap(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
				RunFrames(3);
				break;
			case "key":
				Input.QueueKey(Input.KeyOf(parts[1]));
				RunFrames(3);
				break;
			case "click":
				if (!UICamera.Click(FindPath(parts[1])))
					return "nothing to click at " + parts[1];
				RunFrames(3);
				break;
			case "type":
				if (!UICamera.Type(FindPath(parts[1]), parts.Length > 2 ? parts[2] : string.Empty))
					return "no input at " + parts[1];
				RunFrames(3);
				break;
			case "network":
				if (parts.Length < 2 || parts[1] != "on" && parts[1] != "off")
					return "network on|off";
				SetNetwork(parts[1] == "on");
				RunFrames(3);
				break;
			case "screen":
				break;
			default:
				return "unknown command: " + parts[0];
		}
		return Screen();
	}

	// The active object at a path of names from a root ("root/child/button").
	public static GameObject FindPath(string path)
	{
		GameObject go = GameObject.Find(path);
		return go != null && go.activeInHierarchy ? go : null;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// What a player sees: the active NGUI labels (not those faded out), buttons, toggles and inputs by path, and the IMGUI
	// texts and buttons drawn in the last frame.
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("level " + Application.loadedLevel + " frame " + Time.frameCount);
		foreach (GameObject root in Engine.RootGameObjects())
			foreach (Component c in root.GetComponentsInChildren<Component>())
			{
				string line = null;
				if (c is UILabel && ((UILabel)c).enabled && ((UILabel)c).alpha > 0f)
					line = "label \"" + ((UILabel)c).text + "\"";
				else if (c is UIButton)
					line = ((UIButton)c).isEnabled ? "button" : "button (disabled)";
				else if (c is UIToggle)
					line = "toggle " + (((UIToggle)c).value ? "on" : "off");
				else if (c is UIInput)
					line = "input \"" + ((UIInput)c).value + "\"";
				if (line != null)
					sb.AppendLine("  " + PathOf(c.transform) + ": " + line);
			}
		foreach (string s in GUI.s_last_frame)
			sb.AppendLine("  gui " + s);
		return sb.ToString().TrimEnd();
	}
}
