// Stand-in for Unity's Instantiate (the engine is not here): clones a hierarchy with its components' serialized field values;
// references into the original hierarchy point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)go == null && (object)comp == null)
			{
				// A shallow MemberwiseClone, so arrays and lists stay shared with the original;
				// Unity copies an asset's serialized data into the new object.
				Object copy = (Object)CloneAsset(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = (object)go != null ? go : comp.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Engine.BeginDeferAwake();
			GameObject clone;
			try
			{
				clone = CloneObjects(src, map);
				clone.m_active_self |= src.m_asset;
				foreach (KeyValuePair<object, object> kv in map)
					if (kv.Key is Component && !(kv.Key is Transform))
						CopyFields(kv.Key, kv.Value, map, kv.Key.GetType(), 0);
				clone.name = src.name + "(Clone)";
				if ((object)parent != null)
					clone.transform.SetParent(parent, false);
				if (position.HasValue)
					clone.transform.position = position.Value;
				if (rotation.HasValue)
					clone.transform.rotation = rotation.Value;
			}
			finally
			{
				Engine.EndDeferAwake();
			}
			return (object)go != null ? (Object)clone : (Object)map[comp];
		}

		static object CloneAsset(object original)
		{
			MethodInfo mwc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			return (Object)mwc.Invoke(original, null);
		}

		static GameObject CloneObjects(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_active_self = src.m_active_self;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.Attach(dst);
				if (c is Behaviour)
					((Behaviour)nc).enabled = ((Behaviour)c).enabled;
				dst.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st.m_children.ToArray())
			{
				GameObject cc = CloneObjects(child.gameObject, map);
				cc.transform.SetParent(dt, false);
			}
			foreach (Component c in dst.m_components)
				if (!(c is Transform))
					Engine.OnComponentAdded(c);
			return dst;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized)
				return false;
			if (f.IsPublic)
				return true;
			return f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, Type type, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f) || t.Namespace == "UnityEngine")
						f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		// A value as Unity's serializer would give it to the copy: references into the cloned hierarchy remapped,
		// arrays, lists and [Serializable] classes copied, everything else shared.
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
				return v;
			object mapped;
			if (map.TryGetValue(v, out mapped))
				return mapped;
			if (v is Object || depth > 7)
				return v;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					c.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return c;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList c = (IList)Activator.CreateInstance(t);
				foreach (object e in l)
					c.Add(CopyValue(e, map, depth + 1));
				return c;
			}
			if (t.IsValueType)
			{
				if (t.Namespace == "UnityEngine" || t.IsPrimitive)
					return v;
				object boxed = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, boxed, map, t, depth + 1);
				return boxed;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "UnityEngine" && !typeof(Delegate).IsAssignableFrom(t))
			{
				object c;
				try
				{
					c = Activator.CreateInstance(t, true);
				}
				catch (MissingMethodException)
				{
					c = RuntimeHelpers.GetUninitializedObject(t);
				}
				CopyFields(v, c, map, t, depth + 1);
				return c;
			}
			// A Dictionary or a class without [Serializable] stays shared here; Unity does not
			// serialize such fields, so its copy keeps whatever the new component's field
			// initializer gave.
			return v;
		}
	}
}
