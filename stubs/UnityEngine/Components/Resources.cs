// Stand-in for UnityEngine's Resources, TextAsset and ScriptableObject (the engine is not here): the repo holds no Resources art,
// so a load gives a blank placeholder of the asked type, the same one for the same path; a text asset has the text of the
// app's Resources/<path>.txt where the game ships one (its English texts), else none.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// The text of a file the game ships, or a blank placeholder: no text.
	public class TextAsset : Object
	{
		internal string m_text;

		public string text { get { return m_text ?? string.Empty; } }

		public override string ToString()
		{
			return text;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}

	public sealed class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		static readonly List<Object> s_assets = new List<Object>();

		internal static void RegisterAsset(Object asset)
		{
			s_assets.Add(asset);
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + ":" + path;
			Object res;
			if (s_loaded.TryGetValue(key, out res) && !IsGone(res))
				return res;
			res = Placeholder(path, type);
			if ((object)res != null)
			{
				s_loaded[key] = res;
				RegisterAsset(res);
			}
			return res;
		}

		static bool IsGone(Object o)
		{
			return o == null;
		}

		// A blank asset of the asked type; a prefab (no type, GameObject or a component) is an inactive empty object kept across levels.
		static Object Placeholder(string path, Type type)
		{
			string name = path;
			int slash = name.LastIndexOf('/');
			if (slash >= 0)
				name = name.Substring(slash + 1);
			int dot = name.LastIndexOf('.');
			if (dot > 0)
				name = name.Substring(0, dot);
			Object res;
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name);
				go.SetActive(false);
				go.m_asset = true;
				if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform) && type != typeof(Component) && !type.IsAbstract)
					return go.AddComponent(type);
				if (typeof(Component).IsAssignableFrom(type))
					return go.GetComponent(type);
				return go;
			}
			if (type == typeof(Texture) || type == typeof(Texture2D))
				res = new Texture2D(2, 2);
			else if (type == typeof(AudioClip))
				res = AudioClip.Create(name, 0, 1, 44100, false);
			else if (type == typeof(Material))
				res = new Material(Shader.Find("Diffuse"));
			else if (type == typeof(Shader))
				return Shader.Find(name);
			else if (type == typeof(TextAsset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				res = new TextAsset { m_text = File.Exists(file) ? File.ReadAllText(file) : null };
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
				res = ScriptableObject.CreateInstance(type);
			else if (!type.IsAbstract && typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
				res = (Object)Activator.CreateInstance(type);
			else
				return null;
			res.name = name;
			return res;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			return (Object[])Array.CreateInstance(systemTypeInstance ?? typeof(Object), 0);
		}

		// Loaded assets and scene objects, inactive ones too; the array is of the asked type.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> res = new List<Object>();
			foreach (Object a in s_assets)
				if (a != null && type.IsInstanceOfType(a) && !res.Contains(a))
					res.Add(a);
			foreach (GameObject go in Engine.AllGameObjects())
			{
				if (type.IsInstanceOfType(go))
					res.Add(go);
				foreach (Component c in go.GetComponents(typeof(Component)))
					if (type.IsInstanceOfType(c))
						res.Add(c);
			}
			Object[] arr = (Object[])Array.CreateInstance(type, res.Count);
			for (int i = 0; i < res.Count; i++)
				arr.SetValue(res[i], i);
			return arr;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return (T[])FindObjectsOfTypeAll(typeof(T));
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			s_assets.RemoveAll(a => a == null);
			return new AsyncOperation();
		}
	}

	// An operation that is finished at once (loading here is immediate).
	public class AsyncOperation : CustomYield
	{
		internal override bool IsDone { get { return isDone; } }
		public virtual bool isDone { get { return true; } }
	}
}
