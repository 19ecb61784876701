// Stand-in for Unity's UnityEngine.GameObject (engine module): a named node holding components, with
// active state, tag, layer, lookup by name/tag and message sending by method name.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal SceneData m_scene;            // meaningful on root objects only; null for templates
		internal bool m_isTemplate;            // a prefab asset: in no scene, never awake
		internal bool m_placeholder;           // made up for scene or prefab data that is not written (and its copies)
		internal bool m_forField;              // a placeholder made for a field or a lookup, not one of the scene's own
		internal bool m_activeSelf = true;
		internal bool m_activeCached;          // the active-in-hierarchy state the life cycle last saw
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			if (components != null)
				foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name ?? "";
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (inScene)
			{
				SceneManager.AddRoot(this, SceneManager.CreationScene);
				m_activeCached = activeInHierarchy;
			}
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf) return false;
				Transform p = m_transform.m_parent;
				if (p != null) return p.m_gameObject.activeInHierarchy;
				return m_scene != null && m_scene.loaded;
			}
		}

		// Active self and in all parents; unlike activeInHierarchy it holds for prefab templates too.
		internal bool ActiveInTree
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_destroyed) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			RefreshActivation();
		}

		// Brings the life cycle in line with activeInHierarchy for this object and its children.
		internal void RefreshActivation()
		{
			if (m_destroyed) return;
			bool now = activeInHierarchy;
			if (now != m_activeCached)
			{
				m_activeCached = now;
				foreach (Component c in m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null) continue;
					if (now) mb.Activate(); else mb.Deactivate();
					if (m_activeCached != now) return; // a callback changed the state again
				}
			}
			foreach (Transform child in m_transform.m_children.ToArray())
				child.m_gameObject.RefreshActivation();
		}

		/// <summary>
		/// Any string is taken, and null becomes Untagged; Unity throws when the tag is not defined
		/// in its tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return m_tag == tag; }
		/// <summary>
		/// Any value is kept; Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public Scene scene
		{
			get
			{
				Transform r = m_transform.root;
				return new Scene(r.m_gameObject.m_scene);
			}
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: cannot add " + componentType);
				return null;
			}
			return AddComponentInternal(componentType, 0, null);
		}

		internal Component AddComponentInternal(Type type, int depth, HashSet<Type> ancestors)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(m_transform is RectTransform)) ReplaceTransform(new RectTransform());
				return m_transform;
			}
			Placeholders.AddRequired(this, type);
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (Exception e)
			{
				Debug.LogException(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				return null;
			}
			c.m_gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				Placeholders.Fill(mb, depth, ancestors);
				Placement.Apply(mb);
				if (m_activeCached && !mb.m_destroyed) mb.Activate();
			}
			return c;
		}

		internal void ReplaceTransform(Transform nt)
		{
			Transform old = m_transform;
			nt.m_gameObject = this;
			nt.CopyLocalFrom(old);
			nt.m_parent = old.m_parent;
			if (old.m_parent != null)
			{
				int i = old.m_parent.m_children.IndexOf(old);
				old.m_parent.m_children[i] = nt;
			}
			nt.m_children.AddRange(old.m_children);
			foreach (Transform ch in nt.m_children) ch.m_parent = nt;
			old.m_children.Clear();
			m_components[0] = nt;
			m_transform = nt;
			old.m_destroyed = true;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			// A placeholder stands for data that would have carried the component the code asks for.
			if (m_placeholder && !m_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
				&& !typeof(Transform).IsAssignableFrom(type) && !type.ContainsGenericParameters)
				return AddComponent(type);
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		public T[] GetComponents<T>() { return ToArray<T>(GetComponents(typeof(T))); }

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list, true);
			return list.Count > 0 ? list[0] : m_placeholder ? GetComponent(type) : null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list, false);
			return list.ToArray();
		}

		bool CollectInChildren(Type type, bool includeInactive, List<Component> list, bool firstOnly)
		{
			if (m_destroyed || (!includeInactive && !ActiveInTree)) return false;
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					list.Add(c);
					if (firstOnly) return true;
				}
			foreach (Transform child in m_transform.m_children)
				if (child.m_gameObject.CollectInChildren(type, includeInactive, list, firstOnly) && firstOnly) return true;
			return false;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.m_gameObject.ActiveInTree) continue;
				foreach (Component c in t.m_gameObject.GetComponents(type)) return c;
			}
			return m_placeholder ? GetComponent(type) : null;
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return ToArray<T>(GetComponentsInParent(typeof(T), includeInactive)); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!includeInactive && !t.m_gameObject.ActiveInTree) continue;
				list.AddRange(t.m_gameObject.GetComponents(type));
			}
			return list.ToArray();
		}

		static T[] ToArray<T>(Component[] comps)
		{
			T[] arr = new T[comps.Length];
			for (int i = 0; i < comps.Length; i++) arr[i] = (T)(object)comps[i];
			return arr;
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Deliver(methodName, value);
			NoReceiver(received, methodName, options);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			NoReceiver(Broadcast(methodName, parameter), methodName, options);
		}

		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool received = Deliver(methodName, parameter);
			foreach (Transform child in m_transform.m_children.ToArray())
				received |= child.m_gameObject.Broadcast(methodName, parameter);
			return received;
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (t.m_gameObject.activeInHierarchy) received |= t.m_gameObject.Deliver(methodName, value);
			NoReceiver(received, methodName, options);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		void NoReceiver(bool received, string methodName, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		bool Deliver(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_destroyed) continue;
				if (Messages.Send(mb, methodName, value)) received = true;
			}
			return received;
		}

		// ---- finding ----

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject root in SceneManager.AllRoots())
			{
				GameObject found = FindFrom(root, parts, rootOnly);
				if (found != null) return found;
			}
			return null;
		}

		static GameObject FindFrom(GameObject go, string[] parts, bool rootOnly)
		{
			if (!go.activeInHierarchy) return null;
			if (go.name == parts[0])
			{
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i]);
				if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
			}
			if (rootOnly) return null;
			foreach (Transform child in go.m_transform.m_children)
			{
				GameObject f = FindFrom(child.m_gameObject, parts, false);
				if (f != null) return f;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		/// <summary>
		/// A tag that no active object has gives an empty array, and null matches nothing; Unity
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in SceneManager.AllRoots()) CollectTag(root, tag, list);
			return list.ToArray();
		}

		static void CollectTag(GameObject go, string tag, List<GameObject> list)
		{
			if (!go.activeInHierarchy) return;
			if (go.m_tag == tag) list.Add(go);
			foreach (Transform child in go.m_transform.m_children) CollectTag(child.m_gameObject, tag, list);
		}
	}
}
