// Stand-in for Unity's UnityEngine.Resources (engine module). Assets come from the folder "Resources" beside
// the running program: <path>.json naming a ScriptableObject type in "type" gives that object filled from
// the JSON; <path>.json holding a "prefab" object tree gives that prefab (see PrefabData); other data
// files give a TextAsset. Art (sprites, textures, sounds, materials, meshes, ...) is a
// blank placeholder of the asked type; an untyped load of a sound or picture file gives a blank one of its
// kind. A prefab that is not there is a placeholder GameObject named after the path's last part, carrying
// the MonoBehaviour of that name when the program has one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, List<string>> s_index;
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly string[] s_artExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".exr", ".tif", ".tiff",
			".wav", ".mp3", ".ogg", ".aif", ".aiff", ".fbx", ".obj", ".blend", ".mat", ".prefab", ".anim", ".controller",
			".ttf", ".otf", ".shader", ".asset", ".unity", ".spriteatlas", ".meta" };
		static readonly string[] s_soundExtensions = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
		static readonly string[] s_pictureExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".exr", ".tif", ".tiff" };

		internal static void Reset()
		{
			s_index = null;
			s_cache.Clear();
		}

		static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant(); }

		static List<string> Files(string key)
		{
			if (s_index == null)
			{
				s_index = new Dictionary<string, List<string>>();
				string root = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(root))
					foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
					{
						string rel = Path.GetRelativePath(root, f);
						string k = Key(Path.ChangeExtension(rel, null));
						List<string> list;
						if (!s_index.TryGetValue(k, out list)) s_index[k] = list = new List<string>();
						list.Add(f);
					}
			}
			List<string> found;
			return s_index.TryGetValue(key, out found) ? found : new List<string>();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string key = Key(path);
			string cacheKey = key + "|" + type.FullName;
			Object cached;
			if (s_cache.TryGetValue(cacheKey, out cached) && Object.IsAlive(cached)) return cached;
			Object result = null;
			foreach (string file in Files(key))
			{
				Object o = FromFile(file, type);
				if (o != null && type.IsInstanceOfType(o)) { result = o; break; }
			}
			// Unity gives null when the path holds no asset of the asked type. Here a placeholder
			// comes back instead wherever Placeholder makes one.
			if (result == null) result = Placeholder(path, key, type);
			if (result != null) s_cache[cacheKey] = result;
			return result;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			// The asset is loaded right here, before the request is returned, unlike Unity, which
			// loads it in the background.
			r.m_asset = Load(path, type);
			EngineHost.FinishLater(r, null);
			return r;
		}

		/// <summary>
		/// Nothing is unloaded here; the operation only completes. Unity frees the assets nothing
		/// refers to.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.FinishLater(op, null);
			return op;
		}

		/// <summary>
		/// An empty body here. Unity frees the asset's loaded data.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		// ---- files ----

		static Object FromFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (Array.IndexOf(s_artExtensions, ext) >= 0) return type == typeof(Object) ? ArtFile(file, ext) : null;
			byte[] bytes;
			try { bytes = File.ReadAllBytes(file); }
			catch (Exception e) { Debug.LogError("Resources: cannot read " + file + ": " + e.Message); return null; }
			string name = Path.GetFileNameWithoutExtension(file);
			if (ext == ".json" && !typeof(TextAsset).IsAssignableFrom(type))
			{
				GameObject prefab = PrefabData.Build(new TextAsset(bytes).text, file);
				if (prefab != null) return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
				ScriptableObject so = ScriptableFromJson(new TextAsset(bytes).text, file);
				if (so != null) { so.name = name; return so; }
			}
			TextAsset t = new TextAsset(bytes);
			t.name = name;
			return t;
		}

		// An untyped load of an art file gives the asset its kind names: a blank sound or picture.
		static Object ArtFile(string file, string ext)
		{
			Type kind = Array.IndexOf(s_soundExtensions, ext) >= 0 ? typeof(AudioClip) : Array.IndexOf(s_pictureExtensions, ext) >= 0 ? typeof(Texture2D) : null;
			if (kind == null) return null;
			Object art = Blank(kind);
			art.name = Path.GetFileNameWithoutExtension(file);
			return art;
		}

		static ScriptableObject ScriptableFromJson(string json, string file)
		{
			JObject o;
			try { o = JObject.Parse(json); }
			catch (Exception) { return null; }
			JToken typeToken = o["type"];
			if (typeToken == null || typeToken.Type != JTokenType.String) return null;
			Type t = TypeFinder.Find((string)typeToken, typeof(ScriptableObject));
			if (t == null || t.IsAbstract) return null;
			ScriptableObject so = ScriptableObject.CreateQuiet(t);
			JToken data = o["data"] as JObject;
			if (data == null) { o.Remove("type"); data = o; }
			JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
			{
				ContractResolver = UnityFieldsResolver.Instance,
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				Error = (sender, args) =>
				{
					Debug.LogWarning("Resources: " + Path.GetFileName(file) + ": " + args.ErrorContext.Error.Message);
					args.ErrorContext.Handled = true;
				}
			});
			using (JsonReader reader = data.CreateReader()) serializer.Populate(reader, so);
			ScriptableObject.Wake(so);
			return so;
		}

		// Reads and writes the fields Unity would serialize, by their names.
		internal sealed class UnityFieldsResolver : DefaultContractResolver
		{
			internal static readonly UnityFieldsResolver Instance = new UnityFieldsResolver();

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				if (objectType.IsPrimitive || objectType == typeof(string) || objectType.Namespace != null && objectType.Namespace.StartsWith("System"))
					return base.GetSerializableMembers(objectType);
				List<MemberInfo> list = new List<MemberInfo>();
				foreach (FieldInfo f in Serialization.Fields(objectType)) list.Add(f);
				// A type that keeps its data in non-serialized fields (AnimationCurve's keys, Keyframe) is read through its public properties.
				return list.Count > 0 ? list : base.GetSerializableMembers(objectType);
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				if (member is FieldInfo) { p.Readable = true; p.Writable = true; }
				return p;
			}
		}

		// ---- placeholders ----

		static Object Placeholder(string path, string key, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject)) return Prefab(path, key);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = Prefab(path, key);
				return prefab.GetComponent(type);
			}
			if (type.Assembly != typeof(Object).Assembly || type.IsAbstract || !typeof(Object).IsAssignableFrom(type)
				|| typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset))
				return null;
			Object art = Blank(type);
			if (art != null) art.name = LastPart(path);
			return art;
		}

		static string LastPart(string path)
		{
			string p = (path ?? "").Replace('\\', '/').TrimEnd('/');
			int i = p.LastIndexOf('/');
			return i >= 0 ? p.Substring(i + 1) : p;
		}

		static GameObject Prefab(string path, string key)
		{
			Object cached;
			if (s_cache.TryGetValue(key + "|prefab", out cached) && Object.IsAlive(cached)) return (GameObject)cached;
			string name = LastPart(path);
			GameObject go = new GameObject(name, false);
			go.m_isTemplate = true;
			go.m_placeholder = true;
			Type t = TypeFinder.Find(name, typeof(MonoBehaviour));
			if (!Placement.BuildPrefab(path, go) && t != null && !t.IsAbstract && !t.ContainsGenericParameters) go.AddComponent(t);
			s_cache[key + "|prefab"] = go;
			return go;
		}

		// A blank object of an art type: made through its shortest constructor with default arguments.
		internal static Object Blank(Type type)
		{
			ConstructorInfo best = null;
			foreach (ConstructorInfo c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (best == null || c.GetParameters().Length < best.GetParameters().Length) best = c;
			if (best != null)
			{
				try
				{
					ParameterInfo[] ps = best.GetParameters();
					object[] args = new object[ps.Length];
					for (int i = 0; i < ps.Length; i++)
						args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
					return (Object)best.Invoke(args);
				}
				catch (Exception) { }
			}
			Object o = (Object)RuntimeHelpers.GetUninitializedObject(type);
			o.m_id = Object.NewId();
			return o;
		}
	}

	// Finds a type of the loaded assemblies by full or short name, the exact case first, then ignoring case;
	// the program's own types come first. Concrete gives a class of the program that derives from an abstract one.
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> s_found = new Dictionary<string, Type>();

		internal static Type Find(string name, Type baseType)
		{
			string key = baseType.FullName + "|" + name;
			Type hit;
			if (s_found.TryGetValue(key, out hit) && hit != null) return hit;
			Type best = null;
			int bestRank = int.MaxValue;
			foreach (Type t in AllTypes())
			{
				if (!baseType.IsAssignableFrom(t)) continue;
				int rank = t.FullName == name || t.Name == name ? 0 : string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase) ? 2 : -1;
				if (rank < 0) continue;
				rank += StandIn(t);
				if (rank < bestRank) { best = t; bestRank = rank; }
			}
			if (best != null) s_found[key] = best;
			return best;
		}

		internal static Type Concrete(Type abstractType)
		{
			string key = abstractType.FullName + "|concrete";
			Type best;
			if (s_found.TryGetValue(key, out best)) return best;
			foreach (Type t in AllTypes())
			{
				if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || !abstractType.IsAssignableFrom(t)) continue;
				if (best == null || StandIn(t) < StandIn(best) || StandIn(t) == StandIn(best) && string.CompareOrdinal(t.FullName, best.FullName) < 0) best = t;
			}
			s_found[key] = best;
			return best;
		}

		static int StandIn(Type t) { return t.Assembly == typeof(Object).Assembly ? 1 : 0; }

		static IEnumerable<Type> AllTypes()
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic) continue;
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				catch (Exception) { continue; }
				foreach (Type t in types) if (t != null) yield return t;
			}
		}
	}
}
