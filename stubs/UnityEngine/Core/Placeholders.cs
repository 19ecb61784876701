// Part of the Unity engine stand-in (no Unity counterpart): plays the part of scene and prefab data. When
// a MonoBehaviour is added, each field Unity would serialize that is still null and refers to a component
// or GameObject gets a placeholder: an object of that type that is one of the scenes' own (made by the
// host's scene lists or by the game's code, never another field's placeholder), else its own new child
// GameObject named after the field (with a RectTransform under a RectTransform). These stay empty, as an
// unset reference in a prefab does: a field that could hold the component itself (its own type or a base of
// it), and an optional one, which the class's own code tests for null in every method that reads it. A field
// of an abstract type gets a concrete class of the game that derives from it. A placeholder behaviour that
// starts its work in OnEnable and has no per-frame message of its own is held disabled (it wakes, and waits
// for its owner to start it), as a prefab holds such parts.
// [Serializable] class fields and UnityEvents get new instances; lists and arrays get one element (a
// placeholder, a filled [Serializable] instance or a blank asset) or none; an engine asset field (sprite,
// atlas, material, ...) gets a blank asset.
// ScriptableObject fields, one rule: a ScriptableObject type whose serialized fields are all engine assets
// is a set of art references and, like art, gets a blank one (its assets blank); any other (a preset of
// values, a data asset) stays empty, as an optional asset a prefab leaves unassigned.
// A placeholder GameObject, and its copies, answers GetComponent and GetComponentInChildren with a new
// component of the asked type, and Transform.Find and GetChild with a new placeholder child, as the
// missing data would have.
// Also: the serialization rule itself, [RequireComponent], and the field copy used by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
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

	// The optional references of a class: fields its own code (its methods, lambdas and coroutines) tests
	// against null (`if (m_x != null)`, `if (m_x)`, `m_x?.`) in each method that reads them, found in the IL.
	internal static class NullTested
	{
		static readonly Dictionary<Type, HashSet<string>> s_tested = new Dictionary<Type, HashSet<string>>();
		static readonly Dictionary<short, OpCode> s_opCodes = new Dictionary<short, OpCode>();

		internal static bool Contains(FieldInfo f)
		{
			Type t = f.DeclaringType.IsGenericType ? f.DeclaringType.GetGenericTypeDefinition() : f.DeclaringType;
			HashSet<string> set;
			lock (s_tested)
				if (!s_tested.TryGetValue(t, out set)) s_tested[t] = set = Scan(t);
			return set.Contains(f.Name);
		}

		static HashSet<string> Scan(Type type)
		{
			if (s_opCodes.Count == 0)
				foreach (FieldInfo o in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					OpCode c = (OpCode)o.GetValue(null);
					s_opCodes[c.Value] = c;
				}
			HashSet<string> tested = new HashSet<string>(), untested = new HashSet<string>();
			List<Type> types = new List<Type> { type };
			for (int i = 0; i < types.Count; i++) types.AddRange(types[i].GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic));
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Type t in types)
				foreach (MethodBase m in new List<MethodBase>(t.GetMethods(all)).Concat(t.GetConstructors(all)))
				{
					byte[] il;
					try { il = m.GetMethodBody() == null ? null : m.GetMethodBody().GetILAsByteArray(); }
					catch (Exception) { il = null; }
					if (il != null) ScanBody(m, il, type, tested, untested);
				}
			tested.ExceptWith(untested);
			return tested;
		}

		// A field read in this method and tested in none of its reads is used as required.
		static void ScanBody(MethodBase m, byte[] il, Type owner, HashSet<string> tested, HashSet<string> untested)
		{
			List<KeyValuePair<OpCode, int>> ops = new List<KeyValuePair<OpCode, int>>();
			for (int pos = 0; pos < il.Length;)
			{
				short v = il[pos] == 0xFE && pos + 1 < il.Length ? (short)(0xFE00 | il[pos + 1]) : il[pos];
				OpCode op;
				if (!s_opCodes.TryGetValue(v, out op)) return;
				pos += op.Size;
				ops.Add(new KeyValuePair<OpCode, int>(op, pos < il.Length - 3 ? BitConverter.ToInt32(il, pos) : 0));
				switch (op.OperandType)
				{
					case OperandType.InlineNone: break;
					case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: pos += 1; break;
					case OperandType.InlineVar: pos += 2; break;
					case OperandType.InlineI8: case OperandType.InlineR: pos += 8; break;
					case OperandType.InlineSwitch: pos += 4 + 4 * BitConverter.ToInt32(il, pos); break;
					default: pos += 4; break;
				}
			}
			HashSet<string> read = new HashSet<string>(), here = new HashSet<string>();
			for (int i = 0; i + 1 < ops.Count; i++)
			{
				if (ops[i].Key != OpCodes.Ldfld) continue;
				try
				{
					FieldInfo f = m.Module.ResolveField(ops[i].Value, m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null);
					Type d = f.DeclaringType.IsGenericType ? f.DeclaringType.GetGenericTypeDefinition() : f.DeclaringType;
					if (d != owner) continue;
					read.Add(f.Name);
					if (Tests(ops, i + 1, m)) here.Add(f.Name);
				}
				catch (Exception) { }
			}
			tested.UnionWith(here);
			read.ExceptWith(here);
			untested.UnionWith(read);
		}

		// The value just loaded is tested for null: a branch on it, `== null` / `!= null`, or Unity's bool conversion.
		static bool Tests(List<KeyValuePair<OpCode, int>> ops, int i, MethodBase m)
		{
			OpCode op = ops[i].Key;
			if (op == OpCodes.Dup && i + 1 < ops.Count) op = ops[++i].Key;
			if (op == OpCodes.Brtrue || op == OpCodes.Brtrue_S || op == OpCodes.Brfalse || op == OpCodes.Brfalse_S) return true;
			if (op == OpCodes.Ldnull && i + 1 < ops.Count)
			{
				op = ops[i + 1].Key;
				if (op == OpCodes.Ceq || op == OpCodes.Cgt_Un) return true;
				return op == OpCodes.Call && IsObjectOperator(ops[i + 1].Value, m, "op_Equality", "op_Inequality");
			}
			return op == OpCodes.Call && IsObjectOperator(ops[i].Value, m, "op_Implicit", null);
		}

		static bool IsObjectOperator(int token, MethodBase m, string name, string other)
		{
			try
			{
				MethodBase c = m.Module.ResolveMethod(token, m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null);
				return c.DeclaringType == typeof(Object) && (c.Name == name || c.Name == other);
			}
			catch (Exception) { return false; }
		}
	}

	internal static class Placeholders
	{
		const int MaxDepth = 10;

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
			FillObject(mb, mb.GetType(), mb.transform, depth, chain, 0);
		}

		static void FillObject(object target, Type self, Transform owner, int depth, HashSet<Type> chain, int plainDepth)
		{
			foreach (FieldInfo f in Serialization.Fields(target.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				try
				{
					if (IsSceneType(ft))
					{
						if (value == null && !ft.IsAssignableFrom(self) && !NullTested.Contains(f)) f.SetValue(target, Make(ft, f.Name, owner, depth, chain));
						continue;
					}
					Type et = Serialization.ElementType(ft);
					if (et != null)
					{
						int count = value == null ? -1 : ((ICollection)value).Count;
						object one = null;
						if (count > 0) continue;
						if (IsSceneType(et) && !et.IsAssignableFrom(self)) one = Make(et, f.Name, owner, depth, chain);
						else if (IsArt(et)) one = Resources.Blank(et);
						else if (Serialization.IsPlainSerializable(et) && plainDepth < MaxDepth) one = NewFilled(et, self, owner, depth, chain, plainDepth);
						if (one != null || value == null) f.SetValue(target, MakeCollection(ft, et, one));
						continue;
					}
					if (value != null) continue;
					if (IsArt(ft)) { f.SetValue(target, Resources.Blank(ft)); continue; }
					if (IsArtSet(ft))
					{
						ScriptableObject so = ScriptableObject.CreateInstance(ft);
						FillObject(so, self, owner, depth, chain, plainDepth + 1);
						f.SetValue(target, so);
					}
					else if (Serialization.IsUnityEvent(ft)) f.SetValue(target, Serialization.NewPlain(ft));
					else if (Serialization.IsPlainSerializable(ft) && plainDepth < MaxDepth)
						f.SetValue(target, NewFilled(ft, self, owner, depth, chain, plainDepth));
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static object NewFilled(Type t, Type self, Transform owner, int depth, HashSet<Type> chain, int plainDepth)
		{
			object plain = Serialization.NewPlain(t);
			FillObject(plain, self, owner, depth, chain, plainDepth + 1);
			return plain;
		}

		// A ScriptableObject whose serialized fields are all engine assets (or lists of them).
		static bool IsArtSet(Type t)
		{
			if (!typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract) return false;
			FieldInfo[] fields = Serialization.Fields(t);
			foreach (FieldInfo f in fields)
				if (!IsArt(Serialization.ElementType(f.FieldType) ?? f.FieldType)) return false;
			return fields.Length > 0;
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

		// One of the scenes' own objects: neither it nor a parent was made up as a placeholder for a field.
		static bool IsOwn(Object o)
		{
			Component c = o as Component;
			for (Transform t = c == null ? null : c.transform; t != null; t = t.m_parent)
				if (t.m_gameObject.m_forField) return false;
			return c != null;
		}

		// A scene's own object of that type (in the scenes, else in the owner's own hierarchy), else a new child of `owner` named after the field.
		static Object Make(Type type, string fieldName, Transform owner, int depth, HashSet<Type> chain)
		{
			bool container = type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type);
			if (!container)
			{
				foreach (Object o in EngineHost.EnumerateComponents(type, true)) if (IsOwn(o)) return o;
				foreach (Component own in owner.root.gameObject.GetComponentsInChildren(type, true)) if (IsOwn(own)) return own;
				if (type.IsAbstract) type = TypeFinder.Concrete(type);
				if (type == null || type.IsInterface || type.ContainsGenericParameters) return null;
				if (depth >= MaxDepth || chain.Contains(type)) return null;
			}
			GameObject child = NewChild(fieldName, owner);
			if (type == typeof(GameObject)) return child;
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(child.transform is RectTransform)) child.ReplaceTransform(new RectTransform());
				return child.transform;
			}
			if (!PlaysOnEnable(type)) return child.AddComponentInternal(type, depth + 1, chain);
			// Added to the object inactive and disabled, then the object is activated: it wakes (Awake) and waits for its owner.
			child.m_activeSelf = false;
			child.RefreshActivation();
			Component c = child.AddComponentInternal(type, depth + 1, chain);
			if (c is MonoBehaviour) ((Behaviour)c).m_enabled = false;
			child.m_activeSelf = true;
			child.RefreshActivation();
			return c;
		}

		// A behaviour that starts its work in OnEnable and runs no per-frame message of its own: its owner starts it.
		static bool PlaysOnEnable(Type type)
		{
			return typeof(MonoBehaviour).IsAssignableFrom(type) && Messages.Find(type, "OnEnable", 0) != null && Messages.Find(type, "Update", 0) == null
				&& Messages.Find(type, "LateUpdate", 0) == null && Messages.Find(type, "FixedUpdate", 0) == null;
		}

		// A new placeholder child of `owner`, live when `owner` is.
		internal static GameObject NewChild(string name, Transform owner)
		{
			GameObject child = new GameObject(name, false);
			child.m_placeholder = true;
			child.m_forField = true;
			if (owner is RectTransform) child.ReplaceTransform(new RectTransform());
			child.transform.SetParentRaw(owner);
			child.m_activeCached = false;
			child.RefreshActivation();
			return child;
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
			dst.m_forField = src.m_forField;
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
