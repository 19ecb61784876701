// Part of the Unity engine stand-in's Resources (no Unity counterpart): builds a prefab from its data file,
// as the engine would load a prefab asset. The file is JSON: { "prefab": <object> }, an object being
//   { "name": "...", "active": true, "tag": "...", "layer": 0, "position": [x, y, z], "rotation": [x, y, z],
//     "scale": [x, y, z], "components": [ { "type": "<component type>", "<field>": <value>, ... } ],
//     "children": [ <object>, ... ] }
// (position, rotation in Euler degrees, and scale are local). A component's other keys are its serialized
// fields by name; a field that refers to a GameObject or a component holds the path of an object of the
// prefab from its root ("" for the root, "A/B" for a grandchild; "A/B#Type" for its component of that type),
// an array or list of them a list of paths.
// A field the data does not give holds what an unset field holds in a prefab: no object, an empty array or
// list, a new [Serializable] value, a blank asset. An object marked "placeholder": true stands for data that is
// not written beyond what it gives: its other fields are filled and it answers GetComponent as a placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class PrefabData
	{
		// The prefab the file describes, or null when the file holds no "prefab" object.
		internal static GameObject Build(string json, string file)
		{
			JObject o;
			try { o = JObject.Parse(json); }
			catch (Exception) { return null; }
			JObject root = o["prefab"] as JObject;
			if (root == null) return null;
			List<KeyValuePair<Component, JObject>> made = new List<KeyValuePair<Component, JObject>>();
			GameObject go = BuildObject(root, null, Path.GetFileNameWithoutExtension(file), made, file);
			go.m_isTemplate = true;
			JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
			{
				ContractResolver = Resources.UnityFieldsResolver.Instance,
				ObjectCreationHandling = ObjectCreationHandling.Replace
			});
			foreach (KeyValuePair<Component, JObject> p in made)
			{
				SetFields(p.Key, p.Value, go, serializer, file);
				MonoBehaviour mb = p.Key as MonoBehaviour;
				if ((object)mb == null) continue;
				if (mb.gameObject.m_placeholder) Placeholders.Fill(mb, 0, null);
				else Defaults(mb, 0);
				Placement.Apply(mb);
			}
			return go;
		}

		static GameObject BuildObject(JObject data, Transform parent, string defaultName, List<KeyValuePair<Component, JObject>> made, string file)
		{
			GameObject go = new GameObject((string)data["name"] ?? defaultName, false);
			if (parent != null) go.transform.SetParentRaw(parent);
			JToken t;
			if ((t = data["active"]) != null) go.m_activeSelf = (bool)t;
			if ((t = data["placeholder"]) != null) go.m_placeholder = (bool)t;
			if ((t = data["tag"]) != null) go.tag = (string)t;
			if ((t = data["layer"]) != null) go.layer = (int)t;
			if ((t = data["position"]) != null) go.transform.localPosition = Vector(t);
			if ((t = data["rotation"]) != null) go.transform.localRotation = Quaternion.Euler(Vector(t));
			if ((t = data["scale"]) != null) go.transform.localScale = Vector(t);
			JArray components = data["components"] as JArray;
			if (components != null)
				foreach (JObject c in components)
				{
					Type type = TypeFinder.Find((string)c["type"], typeof(Component));
					if (type == null || type.IsAbstract)
					{
						Debug.LogError("Resources: " + Path.GetFileName(file) + ": no component type " + c["type"]);
						continue;
					}
					if (typeof(Transform).IsAssignableFrom(type))
					{
						if (type == typeof(RectTransform) && !(go.transform is RectTransform)) go.ReplaceTransform(new RectTransform());
						continue;
					}
					Placeholders.AddRequired(go, type);
					Component comp = (Component)Activator.CreateInstance(type, true);
					comp.m_gameObject = go;
					go.m_components.Add(comp);
					made.Add(new KeyValuePair<Component, JObject>(comp, c));
				}
			JArray children = data["children"] as JArray;
			if (children != null)
				foreach (JObject child in children) BuildObject(child, go.transform, "GameObject", made, file);
			return go;
		}

		// The values of the fields the data leaves unset.
		static void Defaults(object target, int depth)
		{
			foreach (FieldInfo f in Serialization.Fields(target.GetType()))
			{
				Type ft = f.FieldType;
				if (f.GetValue(target) != null || ft.IsAbstract || IsSceneType(ft)) continue;
				Type et = Serialization.ElementType(ft);
				if (et != null)
					f.SetValue(target, ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
				else if (typeof(Object).IsAssignableFrom(ft) && ft.Assembly == typeof(Object).Assembly && !typeof(ScriptableObject).IsAssignableFrom(ft) && ft != typeof(TextAsset) && ft != typeof(Object))
					f.SetValue(target, Resources.Blank(ft));
				else if (Serialization.IsUnityEvent(ft)) f.SetValue(target, Serialization.NewPlain(ft));
				else if (Serialization.IsPlainSerializable(ft) && depth < 3)
				{
					object plain = Serialization.NewPlain(ft);
					f.SetValue(target, plain);
					Defaults(plain, depth + 1);
				}
			}
		}

		static Vector3 Vector(JToken t)
		{
			JArray a = (JArray)t;
			return new Vector3((float)a[0], (float)a[1], (float)a[2]);
		}

		static FieldInfo Field(Type type, string name)
		{
			foreach (FieldInfo f in Serialization.Fields(type))
				if (f.Name == name) return f;
			return null;
		}

		static void SetFields(Component comp, JObject data, GameObject root, JsonSerializer serializer, string file)
		{
			foreach (JProperty prop in data.Properties())
			{
				if (prop.Name == "type") continue;
				if (prop.Name == "enabled" && comp is Behaviour) { ((Behaviour)comp).m_enabled = (bool)prop.Value; continue; }
				FieldInfo f = Field(comp.GetType(), prop.Name);
				if (f == null)
				{
					Debug.LogError("Resources: " + Path.GetFileName(file) + ": " + comp.GetType().Name + " has no serialized field " + prop.Name);
					continue;
				}
				try { f.SetValue(comp, Value(f.FieldType, prop.Value, root, serializer)); }
				catch (Exception e) { Debug.LogError("Resources: " + Path.GetFileName(file) + ": " + comp.GetType().Name + "." + prop.Name + ": " + e.Message); }
			}
		}

		static bool IsSceneType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		static object Value(Type type, JToken value, GameObject root, JsonSerializer serializer)
		{
			if (value.Type == JTokenType.Null) return null;
			if (IsSceneType(type)) return Find(type, (string)value, root);
			Type et = Serialization.ElementType(type);
			if (et != null && value is JArray)
			{
				JArray a = (JArray)value;
				Array arr = Array.CreateInstance(et, a.Count);
				for (int i = 0; i < a.Count; i++) arr.SetValue(Value(et, a[i], root, serializer), i);
				if (type.IsArray) return arr;
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object e in arr) list.Add(e);
				return list;
			}
			// A type that keeps its data in non-serialized fields (AnimationCurve) is left to the serializer below,
			// which reads it through its public properties.
			if (value is JObject && Serialization.IsPlainSerializable(type) && Serialization.Fields(type).Length > 0)
			{
				object plain = Serialization.NewPlain(type);
				foreach (JProperty prop in ((JObject)value).Properties())
				{
					FieldInfo f = Field(type, prop.Name);
					if (f == null) throw new ArgumentException(type.Name + " has no serialized field " + prop.Name);
					f.SetValue(plain, Value(f.FieldType, prop.Value, root, serializer));
				}
				Defaults(plain, 1);
				return plain;
			}
			return value.ToObject(type, serializer);
		}

		static object Find(Type type, string path, GameObject root)
		{
			// "path#Type": the component of that type, where the field's type alone does not tell which.
			int hash = path.IndexOf('#');
			if (hash >= 0)
			{
				type = TypeFinder.Find(path.Substring(hash + 1), type);
				path = path.Substring(0, hash);
			}
			Transform t = string.IsNullOrEmpty(path) ? root.transform : root.transform.Find(path);
			if (t == null || type == null) throw new ArgumentException("no object " + path);
			if (type == typeof(GameObject)) return t.gameObject;
			Component c = t.gameObject.GetComponent(type);
			if (c == null) throw new ArgumentException(path + " has no " + type.Name);
			return c;
		}
	}
}
