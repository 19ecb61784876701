// Stand-in for Unity's UnityEngine.Object (engine module): identity, name, Destroy, Instantiate (clones a
// GameObject with its components and children), and the "destroyed means null" comparison.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public class Object
	{
		static int s_nextId;
		internal int m_id = ++s_nextId;
		internal bool m_destroyed;
		internal bool m_destroyQueued;
		string m_name = "";

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		internal static int NewId() { return ++s_nextId; }

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_id; }

		internal static bool IsAlive(Object o) { return (object)o != null && !o.m_destroyed; }

		public static implicit operator bool(Object o) { return IsAlive(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null, bNull = (object)b == null;
			if (aNull && bNull) return true;
			if (aNull) return b.m_destroyed;
			if (bNull) return a.m_destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other == null) return m_destroyed;
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode() { return m_id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- destruction ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			if (t > 0f) EngineHost.QueueDelayedDestroy(obj, Time.time + t);
			else EngineHost.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// The second argument is ignored here and anything alive is destroyed at once. Unity
		/// refuses to destroy an asset unless allowDestroyingAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).gameObject;
			if (!IsAlive(go)) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			SceneManager_MoveToDontDestroy(go);
		}

		static void SceneManager_MoveToDontDestroy(GameObject go)
		{
			UnityEngine.SceneManagement.SceneManager.MoveRoot(go, UnityEngine.SceneManagement.SceneManager.DontDestroyScene);
		}

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.EnumerateComponents(type, false)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(EngineHost.EnumerateComponents(type, false)).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in EngineHost.EnumerateComponents(typeof(T), false)) list.Add((T)o);
			return list.ToArray();
		}

		// ---- instantiation ----

		public static Object Instantiate(Object original) { return Clone(original, null, false, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, true, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, !instantiateInWorldSpace, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, false, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, false, true, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		static Object Clone(Object original, Transform parent, bool keepLocal, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if ((object)srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
			if ((object)srcGo == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.m_id = NewId();
				copy.m_destroyed = false;
				copy.m_destroyQueued = false;
				copy.name = original.name + "(Clone)";
				Cloning.CopyCollections(copy);
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = Cloning.CloneHierarchy(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			Transform t = clone.transform;
			Transform st = srcGo.transform;
			if (parent != null)
			{
				t.SetParentRaw(parent);
				if (setPose) { t.position = position; t.rotation = rotation; }
				else if (!keepLocal) { t.position = st.position; t.rotation = st.rotation; }
			}
			else
			{
				UnityEngine.SceneManagement.SceneManager.AddRoot(clone, UnityEngine.SceneManagement.SceneManager.CreationScene);
				if (setPose) { t.localPosition = position; t.localRotation = rotation; }
				else { t.localPosition = st.position; t.localRotation = st.rotation; }
			}
			Cloning.CopyAllFields(map);
			clone.RefreshActivation();
			Object result;
			map.TryGetValue(original, out result);
			return result;
		}
	}
}
