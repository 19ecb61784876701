using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of instances of one prefab under one parent. The pool is filled with size hidden
/// instances when made. Get hands out a pooled instance (a new one when the pool is empty) and
/// shows it; Free hides it and takes it back, or hands it to the disposer when the pool already
/// holds size free instances.
/// </summary>
public class GameObjectPool
{
	/// <summary>
	/// How the pool grows when Get finds it empty. LINEAR: one new instance per call.
	/// </summary>
	public enum PoolResizePolicy
	{
		LINEAR,
	}

	/// <summary>
	/// How a pooled instance is hidden and shown. ACTIVATION: SetActive. CGROUP_ALPHA: the
	/// instance stays active and its CanvasGroup goes to alpha 0 and stops blocking raycasts, which
	/// spares the cost of (de)activating UI.
	/// </summary>
	public enum PoolObjManipulationPolicy
	{
		ACTIVATION,
		CGROUP_ALPHA,
	}

	/// <summary>
	/// Destroys the instance.
	/// </summary>
	private class DestroyDisposer : IGameObjectDisposer
	{
		public void Dispose(GameObject go)
		{
			Object.Destroy(go);
		}
	}

	public static readonly IGameObjectDisposer kDefaultDisposer = new DestroyDisposer();

	private readonly GameObject m_prefab;
	private readonly Transform m_parent;
	private readonly int m_size;
	private readonly IGameObjectDisposer m_disposer;
	private readonly PoolResizePolicy m_resizePolicy;
	private readonly PoolObjManipulationPolicy m_manipulationPolicy;
	private readonly Stack<GameObject> m_free = new Stack<GameObject>();

	public GameObjectPool(GameObject prefab, Transform parent, int size)
		: this(prefab, parent, size, kDefaultDisposer, PoolResizePolicy.LINEAR, PoolObjManipulationPolicy.ACTIVATION)
	{
	}

	public GameObjectPool(GameObject prefab, Transform parent, int size, IGameObjectDisposer disposer, PoolResizePolicy resizePolicy, PoolObjManipulationPolicy manipulationPolicy)
	{
		m_prefab = prefab;
		m_parent = parent;
		m_size = Mathf.Max(0, size);
		m_disposer = disposer ?? kDefaultDisposer;
		m_resizePolicy = resizePolicy;
		m_manipulationPolicy = manipulationPolicy;

		for(int i = 0; i < m_size; i++) {
			GameObject go = CreateInstance();
			Hide(go);
			m_free.Push(go);
		}
	}

	public GameObject Get()
	{
		GameObject go = null;
		// Instances destroyed from outside (Unity null) are dropped.
		while(m_free.Count > 0 && go == null) {
			go = m_free.Pop();
		}
		if(go == null) {
			go = Grow();
		}
		Show(go);
		return go;
	}

	public void Free(GameObject go)
	{
		if(go == null || m_free.Contains(go)) {
			return;
		}
		if(m_free.Count >= m_size) {
			m_disposer.Dispose(go);
			return;
		}
		Hide(go);
		m_free.Push(go);
	}

	private GameObject Grow()
	{
		switch(m_resizePolicy) {
			case PoolResizePolicy.LINEAR:
			default:
				return CreateInstance();
		}
	}

	private GameObject CreateInstance()
	{
		return Object.Instantiate(m_prefab, m_parent);
	}

	private void Hide(GameObject go)
	{
		if(m_manipulationPolicy == PoolObjManipulationPolicy.CGROUP_ALPHA) {
			CanvasGroup group = GetCanvasGroup(go);
			group.alpha = 0f;
			group.blocksRaycasts = false;
		} else {
			go.SetActive(false);
		}
	}

	private void Show(GameObject go)
	{
		if(m_manipulationPolicy == PoolObjManipulationPolicy.CGROUP_ALPHA) {
			CanvasGroup group = GetCanvasGroup(go);
			group.alpha = 1f;
			group.blocksRaycasts = true;
		} else {
			go.SetActive(true);
		}
	}

	private static CanvasGroup GetCanvasGroup(GameObject go)
	{
		CanvasGroup group = go.GetComponent<CanvasGroup>();
		if(group == null) {
			group = go.AddComponent<CanvasGroup>();
		}
		return group;
	}
}
