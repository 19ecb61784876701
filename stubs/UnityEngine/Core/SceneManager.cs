// Stand-in for Unity's UnityEngine.SceneManagement (engine module): SceneManager, Scene, LoadSceneMode.
// Scenes are not stored anywhere: loading a scene starts an empty scene of that name and runs the builder
// that the host registered for it (EngineHost.RegisterScene), which places the scene's root components.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	// The stand-in's record of one loaded scene.
	internal sealed class SceneData
	{
		static int s_nextHandle;
		internal readonly int handle = ++s_nextHandle;
		internal string name;
		internal int buildIndex;
		internal bool loaded;
		internal readonly List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene
	{
		internal readonly SceneData m_data;

		internal Scene(SceneData data) { m_data = data; }

		public string name { get { return m_data == null ? null : m_data.name; } }
		public int buildIndex { get { return m_data == null ? -1 : m_data.buildIndex; } }
		public bool isLoaded { get { return m_data != null && m_data.loaded; } }
		public bool IsValid() { return m_data != null; }

		public GameObject[] GetRootGameObjects()
		{
			if (m_data == null) return new GameObject[0];
			return m_data.roots.ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.m_data == b.m_data; }
		public static bool operator !=(Scene a, Scene b) { return a.m_data != b.m_data; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_data == m_data; }
		public override int GetHashCode() { return m_data == null ? 0 : m_data.handle; }
	}

	public static class SceneManager
	{
		sealed class PendingLoad
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation op;
			public int frame;
		}

		static readonly List<SceneData> s_scenes = new List<SceneData>();
		static readonly List<string> s_buildNames = new List<string>();
		static readonly List<PendingLoad> s_pending = new List<PendingLoad>();
		static SceneData s_active;
		static SceneData s_creation;
		internal static SceneData DontDestroyScene;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		static SceneManager() { Reset(); }

		internal static void Reset()
		{
			s_scenes.Clear();
			s_buildNames.Clear();
			s_pending.Clear();
			sceneLoaded = null;
			sceneUnloaded = null;
			DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
			s_active = NewScene(EngineHost.InitialSceneName);
			s_creation = null;
		}

		// ---- internal bookkeeping used by GameObject/Transform ----

		internal static SceneData CreationScene { get { return s_creation ?? s_active; } }

		internal static void AddRoot(GameObject go, SceneData scene)
		{
			go.m_scene = scene;
			if (scene != null && !scene.roots.Contains(go)) scene.roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			if (go.m_scene != null) go.m_scene.roots.Remove(go);
		}

		internal static void MoveRoot(GameObject go, SceneData scene)
		{
			RemoveRoot(go);
			AddRoot(go, scene);
			go.RefreshActivation();
		}

		internal static List<Transform> RootTransforms(Transform t)
		{
			SceneData s = t.m_gameObject.m_scene;
			if (s == null) return null;
			return s.roots.ConvertAll(g => g.transform);
		}

		internal static void SetRootIndex(GameObject go, int index)
		{
			SceneData s = go.m_scene;
			if (s == null) return;
			s.roots.Remove(go);
			s.roots.Insert(Math.Max(0, Math.Min(index, s.roots.Count)), go);
		}

		// Loaded scenes, then the DontDestroyOnLoad scene.
		internal static IEnumerable<SceneData> AllScenes()
		{
			foreach (SceneData s in s_scenes.ToArray()) yield return s;
			yield return DontDestroyScene;
		}

		internal static IEnumerable<GameObject> AllRoots()
		{
			foreach (SceneData s in AllScenes())
				foreach (GameObject go in s.roots.ToArray()) yield return go;
		}

		static SceneData NewScene(string name)
		{
			int index = s_buildNames.IndexOf(name);
			// Any name is accepted and takes the next free build index the first time it is seen.
			// Unity only loads scenes listed in the build settings, whose indexes are fixed there.
			if (index < 0) { s_buildNames.Add(name); index = s_buildNames.Count - 1; }
			SceneData s = new SceneData { name = name, buildIndex = index, loaded = true };
			s_scenes.Add(s);
			return s;
		}

		internal static void RegisterBuildName(string name)
		{
			if (!s_buildNames.Contains(name))
			{
				s_buildNames.Add(name);
				if (s_active != null && s_active.name == name) s_active.buildIndex = s_buildNames.Count - 1;
			}
		}

		// ---- public API ----

		public static Scene GetActiveScene() { return new Scene(s_active); }

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData s in s_scenes) if (s.name == name) return new Scene(s);
			return new Scene(null);
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, null); }

		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= s_buildNames.Count)
			{
				Debug.LogError("Cannot load scene: invalid scene build index " + sceneBuildIndex);
				return;
			}
			LoadScene(s_buildNames[sceneBuildIndex], mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			Queue(sceneName, mode, op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			SceneData s = null;
			foreach (SceneData d in s_scenes) if (d.name == sceneName) { s = d; break; }
			if (s == null) { Debug.LogError("Scene to unload is invalid: " + sceneName); return null; }
			if (s_scenes.Count <= 1) { Debug.LogError("Unloading the last loaded scene " + sceneName + " is not supported."); return null; }
			AsyncOperation op = new AsyncOperation();
			EngineHost.FinishLater(op, () => Unload(s));
			return op;
		}

		static void Queue(string name, LoadSceneMode mode, AsyncOperation op)
		{
			// Unity reports an error for a scene name that is not in the build settings. Here any
			// non-empty name is queued and later built as an empty scene, unless the host
			// registered a builder for it.
			if (string.IsNullOrEmpty(name)) { Debug.LogError("Cannot load a scene without a name."); return; }
			s_pending.Add(new PendingLoad { name = name, mode = mode, op = op, frame = Time.frameCount });
		}

		// Called by the frame loop at the start of a frame: performs the loads asked for on earlier frames.
		internal static void ProcessPending()
		{
			foreach (PendingLoad p in s_pending.ToArray())
			{
				if (p.frame >= Time.frameCount) continue;
				if (p.op != null && !p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
				s_pending.Remove(p);
				Load(p.name, p.mode);
				if (p.op != null) p.op.Finish();
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (SceneData old in s_scenes.ToArray()) Unload(old);
			SceneData s = NewScene(name);
			if (mode == LoadSceneMode.Single || s_active == null) s_active = s;
			SceneData previous = s_creation;
			s_creation = s;
			try { EngineHost.BuildScene(name); }
			finally { s_creation = previous; }
			Action<Scene, LoadSceneMode> h = sceneLoaded;
			if (h != null)
			{
				try { h(new Scene(s), mode); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static void Unload(SceneData s)
		{
			if (!s_scenes.Contains(s)) return;
			foreach (GameObject go in s.roots.ToArray()) EngineHost.DestroyNow(go);
			s.loaded = false;
			s.roots.Clear();
			s_scenes.Remove(s);
			if (s_active == s) s_active = s_scenes.Count > 0 ? s_scenes[0] : null;
			Action<Scene> h = sceneUnloaded;
			if (h != null)
			{
				try { h(new Scene(s)); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
