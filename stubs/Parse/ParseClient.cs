// Stand-in for the Parse backend (a game's server, not rebuilt): the server folder setting and the rows kept per class, saved to a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseClient
	{
		private static string s_serverFolder;
		private static bool s_offline;

		/// <summary>Folder of the server's file. Null: "server" beside Application.persistentDataPath. Setting it drops the rows held in the process; they are read again from the new folder's file.</summary>
		public static string ServerFolder {
			get { lock (ParseStore.Sync) return s_serverFolder; }
			set { lock (ParseStore.Sync) { s_serverFolder = value; ParseStore.Reset(); } }
		}

		/// <summary>When true the server cannot be reached: every call gives a task faulted with ConnectionFailed.</summary>
		public static bool Offline {
			get { lock (ParseStore.Sync) return s_offline; }
			set { lock (ParseStore.Sync) s_offline = value; }
		}

		internal static string ResolvedFolder {
			get {
				if (!string.IsNullOrEmpty(s_serverFolder))
					return Path.GetFullPath(s_serverFolder);
				string data = UnityEngine.Application.persistentDataPath;
				if (string.IsNullOrEmpty(data))
					return Path.GetFullPath("server");
				string parent = Path.GetDirectoryName(Path.GetFullPath(data).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
				return Path.Combine(parent ?? Path.GetFullPath("."), "server");
			}
		}
	}

	/// <summary>One stored row. objectId, createdAt and updatedAt read like fields.</summary>
	internal class ParseRow
	{
		public string ClassName;
		public string ObjectId;
		public DateTime CreatedAt;
		public DateTime UpdatedAt;
		public Dictionary<string, object> Data = new Dictionary<string, object>();

		public bool TryGet(string key, out object value)
		{
			switch (key) {
			case "objectId": value = ObjectId; return true;
			case "createdAt": value = CreatedAt; return true;
			case "updatedAt": value = UpdatedAt; return true;
			}
			return Data.TryGetValue(key, out value);
		}
	}

	internal static class ParseStore
	{
		public static readonly object Sync = new object();
		private const string FileName = "parse.json";
		private const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		private static Dictionary<string, List<ParseRow>> s_classes;
		private static string s_loadedPath;
		private static DateTime s_stampTime;
		private static long s_stampLength = -1;
		private static readonly Random s_random = new Random();

		public static void Reset()
		{
			s_classes = null;
			s_loadedPath = null;
			s_stampLength = -1;
		}

		/// <summary>Runs a server call under the lock and hands back a completed task, faulted where the call fails.</summary>
		public static Task<T> Run<T>(Func<T> call)
		{
			// Unlike the Parse SDK, whose calls go to a remote server and finish later, the call
			// runs here on the caller's thread while the lock is held, so the returned task is
			// already completed or faulted; an exception thrown by the call, such as
			// ObjectNotFound, reaches the caller only as the task's fault.
			lock (Sync) {
				try {
					if (ParseClient.Offline)
						throw new ParseException(ParseException.ErrorCode.ConnectionFailed, "The server cannot be reached.");
					return Task.FromResult(call());
				} catch (Exception ex) {
					return Task.FromException<T>(ex);
				}
			}
		}

		public static List<ParseRow> Rows(string className)
		{
			Ensure();
			List<ParseRow> rows;
			if (!s_classes.TryGetValue(className, out rows)) {
				rows = new List<ParseRow>();
				s_classes[className] = rows;
			}
			return rows;
		}

		public static ParseRow Find(string className, string objectId)
		{
			if (className == null || objectId == null)
				return null;
			foreach (ParseRow row in Rows(className))
				if (row.ObjectId == objectId)
					return row;
			return null;
		}

		public static string NewId(string className)
		{
			List<ParseRow> rows = Rows(className);
			while (true) {
				char[] id = new char[10];
				for (int i = 0; i < id.Length; i++)
					id[i] = IdChars[s_random.Next(IdChars.Length)];
				string s = new string(id);
				if (!rows.Exists(r => r.ObjectId == s))
					return s;
			}
		}

		/// <summary>Loads the file on first use, and again when another run has written it since.</summary>
		private static void Ensure()
		{
			// The Parse SDK keeps no such file. Here the whole store is one JSON file, and it is
			// read back in full whenever its length or last write time differs from what this
			// process last loaded or wrote.
			string path = Path.Combine(ParseClient.ResolvedFolder, FileName);
			FileInfo info = new FileInfo(path);
			long length = info.Exists ? info.Length : -1;
			DateTime time = info.Exists ? info.LastWriteTimeUtc : DateTime.MinValue;
			if (s_classes != null && s_loadedPath == path && length == s_stampLength && time == s_stampTime)
				return;
			Dictionary<string, List<ParseRow>> classes = new Dictionary<string, List<ParseRow>>();
			if (info.Exists) {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(path))) {
					foreach (JsonProperty cls in doc.RootElement.EnumerateObject()) {
						List<ParseRow> rows = new List<ParseRow>();
						foreach (JsonElement r in cls.Value.EnumerateArray()) {
							ParseRow row = new ParseRow();
							row.ClassName = cls.Name;
							row.ObjectId = r.GetProperty("objectId").GetString();
							row.CreatedAt = ParseValues.ReadDate(r.GetProperty("createdAt").GetString());
							row.UpdatedAt = ParseValues.ReadDate(r.GetProperty("updatedAt").GetString());
							foreach (JsonProperty field in r.GetProperty("data").EnumerateObject())
								row.Data[field.Name] = ParseValues.Decode(field.Value);
							rows.Add(row);
						}
						classes[cls.Name] = rows;
					}
				}
			}
			s_classes = classes;
			s_loadedPath = path;
			s_stampLength = length;
			s_stampTime = time;
		}

		/// <summary>Writes every row to the server's file.</summary>
		public static void Write()
		{
			string folder = ParseClient.ResolvedFolder;
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, FileName);
			string temp = path + ".tmp";
			using (FileStream stream = File.Create(temp))
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true })) {
				w.WriteStartObject();
				foreach (KeyValuePair<string, List<ParseRow>> cls in s_classes) {
					w.WriteStartArray(cls.Key);
					foreach (ParseRow row in cls.Value) {
						w.WriteStartObject();
						w.WriteString("objectId", row.ObjectId);
						w.WriteString("createdAt", ParseValues.WriteDate(row.CreatedAt));
						w.WriteString("updatedAt", ParseValues.WriteDate(row.UpdatedAt));
						w.WriteStartObject("data");
						foreach (KeyValuePair<string, object> field in row.Data) {
							w.WritePropertyName(field.Key);
							ParseValues.Encode(w, field.Value);
						}
						w.WriteEndObject();
						w.WriteEndObject();
					}
					w.WriteEndArray();
				}
				w.WriteEndObject();
			}
			File.Move(temp, path, true);
			FileInfo info = new FileInfo(path);
			s_loadedPath = path;
			s_stampLength = info.Length;
			s_stampTime = info.LastWriteTimeUtc;
		}
	}
}
