// The Unity engine stand-in's own class (not a Unity name): the host that runs the frame loop. The example
// program and the tests use it to register scene builders, step frames and run until the game quits.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal const string InitialSceneName = "init";

		sealed class Pending
		{
			public AsyncOperation op;
			public Action action;
			public int frame;
		}

		sealed class DelayedDestroy
		{
			public Object target;
			public float time;
		}

		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<DelayedDestroy> s_delayed = new List<DelayedDestroy>();
		static readonly List<Pending> s_pending = new List<Pending>();
		static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		internal static bool s_quitRequested;
		static bool s_quitMessageSent;

		/// <summary>True once the game has called Application.Quit.</summary>
		public static bool QuitRequested { get { return s_quitRequested; } }

		/// <summary>The name of the active scene ("init" before any scene is loaded).</summary>
		public static string ActiveSceneName { get { return SceneManager.GetActiveScene().name; } }

		/// <summary>Places a prefab (Resources.Load(path)) in the scene being built, as a scene holds a prefab's
		/// instance: under the prefab's own name, which its components' Awake already finds.</summary>
		public static GameObject PlacePrefab(string path)
		{
			GameObject prefab = (GameObject)Resources.Load(path, typeof(GameObject));
			bool active = prefab.m_activeSelf;
			prefab.m_activeSelf = false;
			GameObject go = Object.Instantiate(prefab);
			prefab.m_activeSelf = active;
			go.name = prefab.name;
			go.SetActive(active);
			return go;
		}

		/// <summary>Registers the builder of a scene: it runs right after a scene of that name starts and creates the
		/// scene's root objects (they are created inside that scene). Registration order gives the build indices.</summary>
		public static void RegisterScene(string name, Action build)
		{
			s_builders[name] = build;
			SceneManager.RegisterBuildName(name);
		}

		/// <summary>Destroys every object, clears time, frame count, scenes, scene builders and pending work,
		/// reloads PlayerPrefs from disk and clears the quit flag.</summary>
		public static void Reset()
		{
			foreach (SceneData s in new List<SceneData>(SceneManager.AllScenes()))
				foreach (GameObject go in s.roots.ToArray()) DestroyNow(go);
			foreach (MonoBehaviour mb in s_behaviours.ToArray()) mb.m_destroyed = true;
			s_behaviours.Clear();
			s_destroyQueue.Clear();
			s_delayed.Clear();
			s_pending.Clear();
			s_builders.Clear();
			Placement.Reset();
			Scheduler.Clear();
			Time.Reset();
			s_fixedAccumulator = 0f;
			SceneManager.Reset();
			Resources.Reset();
			Screen.Reset();
			Input.Reset();
			Random.Reset();
			PlayerPrefs.Load();
			s_quitRequested = false;
			s_quitMessageSent = false;
		}

		/// <summary>Runs the given number of frames, fewer when the game quits.</summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !s_quitMessageSent; i++) Frame();
		}

		/// <summary>Runs frames until Application.Quit is called or maxFrames have run; returns the frames run.</summary>
		public static int Run(int maxFrames)
		{
			int n = 0;
			while (n < maxFrames && !s_quitMessageSent)
			{
				Frame();
				n++;
			}
			return n;
		}

		/// <summary>Maps a download URL to a local file: with GAME_DOWNLOADS naming a folder,
		/// scheme://host/path?query gives folder/host/path (the query dropped); else null.</summary>
		public static string DownloadPath(string url)
		{
			string folder = Environment.GetEnvironmentVariable("GAME_DOWNLOADS");
			if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(url)) return null;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || string.IsNullOrEmpty(uri.Host)) return null;
			string path = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
			string result = Path.Combine(folder, uri.Host);
			foreach (string part in path.Split('/'))
				if (part.Length > 0 && part != "." && part != "..") result = Path.Combine(result, part);
			return result;
		}

		// ---- the frame ----

		static void Frame()
		{
			Time.Advance();
			SceneManager.ProcessPending();
			FinishPending();
			RunStarts();

			// Fixed steps: as many as the scaled time of this frame holds.
			s_fixedAccumulator += Time.deltaTime;
			while (s_fixedAccumulator >= Time.fixedDeltaTime * 0.999f && Time.fixedDeltaTime > 0f)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				Time.s_fixedTime += Time.fixedDeltaTime;
				Scheduler.s_fixedStep++;
				Time.s_inFixed = true;
				try
				{
					foreach (MonoBehaviour mb in s_behaviours.ToArray())
						if (mb.m_fixedUpdate != null && Runs(mb)) Call(mb.m_fixedUpdate);
					Call(() => Rigidbody.StepAll(Time.fixedDeltaTime));
					Scheduler.Resume(Scheduler.Wait.Fixed);
				}
				finally { Time.s_inFixed = false; }
			}

			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_update != null && Runs(mb)) Call(mb.m_update);
			Scheduler.Resume(Scheduler.Wait.Frame);
			Scheduler.FireTimers();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_lateUpdate != null && Runs(mb)) Call(mb.m_lateUpdate);
			Scheduler.Resume(Scheduler.Wait.EndOfFrame);

			ProcessDestroys();
			if (s_quitRequested && !s_quitMessageSent)
			{
				s_quitMessageSent = true;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (Object.IsAlive(mb)) Messages.Call(mb, "OnApplicationQuit");
				// The program ends: every object is destroyed (OnDisable, OnDestroy), and no frame follows.
				foreach (SceneData s in new List<SceneData>(SceneManager.AllScenes()))
					foreach (GameObject go in s.roots.ToArray()) DestroyNow(go);
			}
		}

		static float s_fixedAccumulator;

		// Enabled, active, and started (Start is called first when it has not been yet).
		static bool Runs(MonoBehaviour mb)
		{
			if (mb.m_destroyed || !mb.m_enableCalled) return false;
			if (!mb.m_started) mb.CallStart();
			return !mb.m_destroyed && mb.m_enableCalled;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (!mb.m_started && mb.m_enableCalled && !mb.m_destroyed) { any = true; mb.CallStart(); }
				if (!any) break;
			}
		}

		static void Call(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// ---- registration and pending operations ----

		internal static void Register(MonoBehaviour mb)
		{
			mb.m_update = Messages.MakeAction(mb, "Update");
			mb.m_lateUpdate = Messages.MakeAction(mb, "LateUpdate");
			mb.m_fixedUpdate = Messages.MakeAction(mb, "FixedUpdate");
			s_behaviours.Add(mb);
		}

		// Finishes the operation at the start of the next frame, after running `action` (if any).
		internal static void FinishLater(AsyncOperation op, Action action)
		{
			s_pending.Add(new Pending { op = op, action = action, frame = Time.frameCount + 1 });
		}

		static void FinishPending()
		{
			foreach (Pending p in s_pending.ToArray())
			{
				if (p.frame > Time.frameCount) continue;
				s_pending.Remove(p);
				if (p.action != null) Call(p.action);
				if (p.op != null) p.op.Finish();
			}
		}

		internal static void BuildScene(string name)
		{
			Action build;
			if (s_builders.TryGetValue(name, out build) && build != null) Call(build);
		}

		// Components of that type on objects in loaded scenes (and DontDestroyOnLoad), active ones only unless asked.
		internal static IEnumerable<Object> EnumerateComponents(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject root in SceneManager.AllRoots()) Collect(root, type, includeInactive, found);
			return found;
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Object> found)
		{
			if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			if (type.IsInstanceOfType(go)) found.Add(go);
			foreach (Component c in go.m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform child in go.transform.m_children.ToArray()) Collect(child.m_gameObject, type, includeInactive, found);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj)
		{
			if (obj.m_destroyQueued) return;
			obj.m_destroyQueued = true;
			s_destroyQueue.Add(obj);
		}

		internal static void QueueDelayedDestroy(Object obj, float time)
		{
			s_delayed.Add(new DelayedDestroy { target = obj, time = time });
		}

		static void ProcessDestroys()
		{
			foreach (DelayedDestroy d in s_delayed.ToArray())
				if (Time.time >= d.time) { s_delayed.Remove(d); if (Object.IsAlive(d.target)) QueueDestroy(d.target); }
			for (int guard = 0; guard < 100 && s_destroyQueue.Count > 0; guard++)
			{
				Object[] batch = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			s_behaviours.RemoveAll(mb => mb.m_destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null) { DestroyGameObject(go); return; }
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform) { DestroyGameObject(c.m_gameObject); return; }
				DestroyComponent(c);
				if ((object)c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
				return;
			}
			obj.m_destroyed = true;
		}

		// Objects whose destruction is under way: a destroy reached from their own OnDisable or OnDestroy does nothing.
		static readonly HashSet<Object> s_dying = new HashSet<Object>();

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_destroyed || !s_dying.Add(go)) return;
			// Disable first (the whole hierarchy), then destroy children before their parent.
			if (go.m_activeCached)
			{
				go.m_activeSelf = false;
				go.RefreshActivation();
			}
			foreach (Transform child in go.transform.m_children.ToArray()) DestroyGameObject(child.m_gameObject);
			foreach (Component c in go.m_components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			Transform t = go.transform;
			if (t.m_parent != null) t.m_parent.m_children.Remove(t);
			else SceneManager.RemoveRoot(go);
			go.m_destroyed = true;
			t.m_destroyed = true;
			s_dying.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed || !s_dying.Add(c)) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (mb.m_enableCalled) { mb.m_enableCalled = false; Messages.Call(mb, "OnDisable"); }
				Scheduler.StopAll(mb);
				Scheduler.CancelTimers(mb, null);
				if (mb.m_awake) Messages.Call(mb, "OnDestroy");
			}
			c.m_destroyed = true;
			s_dying.Remove(c);
		}
	}
}
