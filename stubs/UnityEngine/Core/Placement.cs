// Part of the Unity engine stand-in (no Unity counterpart): the values that only a scene or prefab holds,
// given by the host (the example) since scenes and prefabs are not written. Serialized values: set on each
// component of a type when it is placed (added to an object, or to a prefab), before its Awake; a copy made
// by Instantiate keeps them. Prefabs: the components a prefab loaded by path carries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Placement
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<Type, List<KeyValuePair<string, object>>> s_values = new Dictionary<Type, List<KeyValuePair<string, object>>>();
		static readonly Dictionary<string, Action<GameObject>> s_prefabs = new Dictionary<string, Action<GameObject>>();

		/// <summary>Each component of type T, when placed, gets these serialized values: pairs of a field name
		/// (or a dotted path into a referenced object or an element: "m_slider.maxValue", "m_shots.0.m_duration")
		/// and its value.</summary>
		public static void SetValues<T>(params object[] pathsAndValues) where T : Component
		{
			List<KeyValuePair<string, object>> list;
			if (!s_values.TryGetValue(typeof(T), out list)) s_values[typeof(T)] = list = new List<KeyValuePair<string, object>>();
			for (int i = 0; i + 1 < pathsAndValues.Length; i += 2)
				list.Add(new KeyValuePair<string, object>((string)pathsAndValues[i], pathsAndValues[i + 1]));
		}

		/// <summary>The prefab that Resources.Load(path) gives: its root (named after the path's last part, saved
		/// active or not) carries the root components, and one child per child component, named after its type.</summary>
		public static void RegisterPrefab(string path, bool active, Type[] rootComponents, params Type[] childComponents)
		{
			s_prefabs[Key(path)] = delegate(GameObject root)
			{
				root.m_activeSelf = active;
				foreach (Type t in rootComponents) root.AddComponent(t);
				foreach (Type t in childComponents)
				{
					GameObject child = new GameObject(t.Name, false);
					child.m_placeholder = true;
					child.transform.SetParentRaw(root.transform);
					child.AddComponent(t);
				}
			};
		}

		internal static void Reset()
		{
			s_values.Clear();
			s_prefabs.Clear();
		}

		static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant(); }

		// Builds a registered prefab into its (empty) template root; false when the path names none.
		internal static bool BuildPrefab(string path, GameObject root)
		{
			Action<GameObject> build;
			if (!s_prefabs.TryGetValue(Key(path), out build)) return false;
			build(root);
			return true;
		}

		// Called when a component has been placed and filled, before its Awake.
		internal static void Apply(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				List<KeyValuePair<string, object>> list;
				if (!s_values.TryGetValue(t, out list)) continue;
				foreach (KeyValuePair<string, object> p in list)
				{
					try { Set(c, p.Key.Split('.'), 0, p.Value); }
					catch (Exception e) { Debug.LogException(e); }
				}
			}
		}

		static void Set(object target, string[] path, int i, object value)
		{
			int index;
			if (target is IList && int.TryParse(path[i], out index))
			{
				Set(((IList)target)[index], path, i + 1, value);
				return;
			}
			Type type = target.GetType();
			FieldInfo f = null;
			PropertyInfo p = null;
			for (Type t = type; t != null && f == null && p == null; t = t.BaseType)
			{
				f = t.GetField(path[i], Members | BindingFlags.DeclaredOnly);
				if (f == null) p = t.GetProperty(path[i], Members | BindingFlags.DeclaredOnly);
			}
			if (f == null && p == null) throw new MissingMemberException(type.Name, path[i]);
			if (i < path.Length - 1)
			{
				Set(f != null ? f.GetValue(target) : p.GetValue(target), path, i + 1, value);
				return;
			}
			Type vt = f != null ? f.FieldType : p.PropertyType;
			object v = value == null || vt.IsInstanceOfType(value) ? value : Convert.ChangeType(value, vt);
			if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
		}
	}
}
