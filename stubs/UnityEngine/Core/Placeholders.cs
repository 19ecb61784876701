// Part of the Unity engine stand-in (no Unity counterpart): plays the part of scene and prefab data. When
// a MonoBehaviour is added, each field Unity would serialize that is still null and refers to a component
// or GameObject gets a placeholder (an existing object of that type, else a new child GameObject named after
// the field); [Serializable] class fields and UnityEvents get new instances; lists get one placeholder or
// none; an engine asset field (sprite, atlas, material, ...) gets a blank asset, an asset list one. A
// placeholder GameObject, and its copies, answers GetComponent with a new component of the asked type, as
// the missing data would have.
// Also: the serialization rule itself, [RequireComponent], and the field copy used by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] are what Unity's serialization reads

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		// Public non-static non-readonly fields, or private/protected ones marked [SerializeField]; not [NonSerialized].
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.IsPublic) return true;
			foreach (object a in f.GetCustomAttributes(false))
				if (a.GetType().Name == "SerializeField") return true;
			return false;
		}

		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			lock (s_fields)
				if (s_fields.TryGetValue(type, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (IsSerialized(f)) list.Add(f);
			result = list.ToArray();
			lock (s_fields) s_fields[type] = result;
			return result;
		}

		internal static FieldInfo[] AllFields(Type type, Type stopAt)
		{
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetFields(Declared));
			return list.ToArray();
		}

		// A class of the program (not of the .NET library) marked [Serializable].
		internal static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& !typeof(Delegate).IsAssignableFrom(t) && (t.Attributes & TypeAttributes.Serializable) != 0
				&& !IsLibrary(t) && !t.IsArray;
		}

		internal static bool IsLibrary(Type t)
		{
			return t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"));
		}

		internal static bool IsUnityEvent(Type t)
		{
			for (Type b = t; b != null; b = b.BaseType)
				if (b.Name == "UnityEventBase" && b.Namespace == "UnityEngine.Events") return true;
			return false;
		}

		internal static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		internal static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (IsList(t)) return t.GetGenericArguments()[0];
			return null;
		}

		internal static object NewPlain(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (Exception) { return RuntimeHelpers.GetUninitializedObject(t); }
		}
	}

	internal static class Placeholders
	{
		const int MaxDepth = 3;

		static bool IsSceneType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		// An asset of the engine (sprite, atlas, material, texture, sound, ...): a blank one stands for the art.
		static bool IsArt(Type t)
		{
			return typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && t != typeof(Object)
				&& !IsSceneType(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(TextAsset);
		}

		// Adds the components named by [RequireComponent] on the type and its bases.
		internal static void AddRequired(GameObject go, Type type)
		{
			foreach (object a in type.GetCustomAttributes(true))
			{
				if (a.GetType().Name != "RequireComponent") continue;
				foreach (Type req in RequiredTypes(a))
				{
					if (req == null || req == type || !typeof(Component).IsAssignableFrom(req) || req.IsAbstract) continue;
					if (go.GetComponent(req) == null) go.AddComponent(req);
				}
			}
		}

		static IEnumerable<Type> RequiredTypes(object attribute)
		{
			Type at = attribute.GetType();
			foreach (FieldInfo f in at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.FieldType == typeof(Type)) yield return (Type)f.GetValue(attribute);
			foreach (PropertyInfo p in at.GetProperties(BindingFlags.Instance | BindingFlags.Public))
				if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null) yield return (Type)p.GetValue(attribute);
		}

		internal static void Fill(MonoBehaviour mb, int depth, HashSet<Type> ancestors)
		{
			HashSet<Type> chain = ancestors == null ? new HashSet<Type>() : new HashSet<Type>(ancestors);
			chain.Add(mb.GetType());
			FillObject(mb, mb.transform, depth, chain, 0);
		}

		static void FillObject(object target, Transform owner, int depth, HashSet<Type> chain, int plainDepth)
		{
			foreach (FieldInfo f in Serialization.Fields(target.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				try
				{
					if (IsSceneType(ft))
					{
						if (value == null) f.SetValue(target, Make(ft, f.Name, owner, depth, chain));
						continue;
					}
					Type et = Serialization.ElementType(ft);
					if (et != null)
					{
						int count = value == null ? -1 : ((ICollection)value).Count;
						if (IsSceneType(et) && count <= 0)
						{
							object one = Make(et, f.Name, owner, depth, chain);
							f.SetValue(target, MakeCollection(ft, et, one));
						}
						else if (IsArt(et) && count <= 0) f.SetValue(target, MakeCollection(ft, et, Resources.Blank(et)));
						else if (value == null) f.SetValue(target, MakeCollection(ft, et, null));
						continue;
					}
					if (value != null || ft.IsAbstract) continue;
					if (IsArt(ft)) { f.SetValue(target, Resources.Blank(ft)); continue; }
					if (Serialization.IsUnityEvent(ft)) f.SetValue(target, Serialization.NewPlain(ft));
					else if (Serialization.IsPlainSerializable(ft) && plainDepth < MaxDepth)
					{
						object plain = Serialization.NewPlain(ft);
						f.SetValue(target, plain);
						FillObject(plain, owner, depth, chain, plainDepth + 1);
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static object MakeCollection(Type ft, Type et, object element)
		{
			if (ft.IsArray)
			{
				Array a = Array.CreateInstance(et, element == null ? 0 : 1);
				if (element != null) a.SetValue(element, 0);
				return a;
			}
			IList list = (IList)Activator.CreateInstance(ft);
			if (element != null) list.Add(element);
			return list;
		}

		// An existing object of that type (in the scenes, else in the owner's own hierarchy), else a new child of `owner` named after the field.
		static Object Make(Type type, string fieldName, Transform owner, int depth, HashSet<Type> chain)
		{
			bool container = type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type);
			if (!container)
			{
				foreach (Object o in EngineHost.EnumerateComponents(type, true)) return o;
				Component own = owner.root.gameObject.GetComponentInChildren(type, true);
				if (own != null) return own;
				if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
				if (depth >= MaxDepth || chain.Contains(type)) return null;
			}
			GameObject child = new GameObject(fieldName, false);
			child.m_placeholder = true;
			child.transform.SetParentRaw(owner);
			child.m_activeCached = false;
			child.RefreshActivation();
			if (type == typeof(GameObject)) return child;
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform)) child.ReplaceTransform(new RectTransform());
				return child.transform;
			}
			return child.AddComponentInternal(type, depth + 1, chain);
		}
	}

	// The copy of field values that Instantiate makes: references into the copied hierarchy point to the
	// copies, arrays/lists and [Serializable] objects are copied, other references are shared.
	internal static class Cloning
	{
		internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_activeSelf = src.m_activeSelf;
			dst.hideFlags = src.hideFlags;
			dst.m_placeholder = src.m_placeholder;
			if (src.transform is RectTransform) dst.ReplaceTransform(new RectTransform());
			dst.transform.CopyLocalFrom(src.transform);
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = dst;
				dst.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_children)
			{
				if (child.m_destroyed) continue;
				GameObject cc = CloneHierarchy(child.m_gameObject, map);
				cc.transform.m_parent = dst.transform;
				dst.transform.m_children.Add(cc.transform);
			}
			return dst;
		}

		internal static void CopyAllFields(Dictionary<Object, Object> map)
		{
			foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(map))
			{
				Component from = p.Key as Component;
				if (from == null || from is Transform) continue;
				Component to = (Component)p.Value;
				Behaviour b = from as Behaviour;
				if (b != null) ((Behaviour)to).m_enabled = b.m_enabled;
				CopyFields(from, to, typeof(MonoBehaviour), map, 0);
			}
		}

		static void CopyFields(object from, object to, Type stopAt, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Serialization.AllFields(from.GetType(), stopAt))
			{
				if (f.IsStatic || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				if (f.DeclaringType.Assembly == typeof(Object).Assembly && IsCoreType(f.DeclaringType)) continue;
				bool standIn = f.DeclaringType.Assembly == typeof(Object).Assembly;
				if (!standIn && !Serialization.IsSerialized(f)) continue;
				if (f.IsInitOnly && !standIn) continue;
				bool skip;
				object v = CopyValue(f.GetValue(from), map, depth, standIn, out skip);
				if (!skip) f.SetValue(to, v);
			}
		}

		static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool standIn, out bool skip)
		{
			skip = false;
			if (v == null) return null;
			Object uo = v as Object;
			if ((object)uo != null)
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (depth > 8) { skip = true; return null; }
			if (Serialization.IsUnityEvent(t)) return Serialization.NewPlain(t);
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					bool s;
					object e = CopyValue(a.GetValue(i), map, depth + 1, standIn, out s);
					copy.SetValue(s ? a.GetValue(i) : e, i);
				}
				return copy;
			}
			if (Serialization.IsList(t))
			{
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in src)
				{
					bool s;
					object e = CopyValue(item, map, depth + 1, standIn, out s);
					copy.Add(s ? item : e);
				}
				return copy;
			}
			if (Serialization.IsPlainSerializable(t))
			{
				object copy = Serialization.NewPlain(t);
				CopyFields(v, copy, typeof(object), map, depth + 1);
				return copy;
			}
			if (!standIn) skip = true;
			return v;
		}

		// After MemberwiseClone of an asset-like object: its own lists, arrays and dictionaries are copied.
		internal static void CopyCollections(Object copy)
		{
			foreach (FieldInfo f in Serialization.AllFields(copy.GetType(), typeof(Object)))
			{
				if (f.IsStatic || f.IsLiteral) continue;
				object v = f.GetValue(copy);
				if (v == null) continue;
				Type t = v.GetType();
				if (t.IsArray) f.SetValue(copy, ((Array)v).Clone());
				else if (t.IsGenericType && v is IEnumerable && !Serialization.IsUnityEvent(t))
				{
					Type def = t.GetGenericTypeDefinition();
					if (def == typeof(List<>) || def == typeof(Dictionary<,>) || def == typeof(HashSet<>))
						f.SetValue(copy, Activator.CreateInstance(t, v));
				}
			}
		}
	}
}
