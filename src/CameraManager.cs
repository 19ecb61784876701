/*
 * Keeps camera behaviours in a dictionary keyed by id and drives at most one active behaviour,
 * calling its Update on each physics step. Starting a behaviour stops the active one first, and
 * removing the active one, or all of them, stops and clears it. Name overloads hash the name,
 * matching the id each CameraBehaviour computes from its name.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	#region Attributes

	private CameraBehaviour m_activeCameraBehaviour;
	private Dictionary<int, CameraBehaviour> m_cameraBehaviours = new Dictionary<int, CameraBehaviour>();

	#endregion

	#region Properties

	/// <summary>
	/// Assigning this directly neither stops the old behaviour nor starts the new one;
	/// StartCameraBehaviour and StopCameraBehaviour do both.
	/// </summary>
	public CameraBehaviour activeCameraBehaviour
	{
		get{ return m_activeCameraBehaviour; }
		set{ m_activeCameraBehaviour = value; }
	}

	#endregion

	#region Unity Methods

	/// <summary>
	/// Runs at the fixed timestep, so the active behaviour's Update is tied to physics steps rather
	/// than rendered frames.
	/// </summary>
	void FixedUpdate()
	{
		if(m_activeCameraBehaviour != null)
		{
			m_activeCameraBehaviour.Update();
		}
	}

	#endregion

	#region Public Methods

	public Dictionary<int, CameraBehaviour> GetCameraBehaviours()
	{
		return m_cameraBehaviours;
	}

	public CameraBehaviour GetCameraBehaviour(int id)
	{
		// The indexer throws KeyNotFoundException for an id that was never added.
		return m_cameraBehaviours[id];
	}

	public CameraBehaviour GetCameraBehaviour(string name)
	{
		return GetCameraBehaviour(name.GetHashCode());
	}

	public void AddCameraBehaviour(CameraBehaviour cameraBehaviour)
	{
		// Replacing an existing id goes through RemoveCameraBehaviour, so a behaviour that is
		// active under that id is stopped first.
		if(m_cameraBehaviours.ContainsKey(cameraBehaviour.id))
		{
			RemoveCameraBehaviour(cameraBehaviour.id);
		}

		m_cameraBehaviours.Add(cameraBehaviour.id, cameraBehaviour);
	}

	public void RemoveCameraBehaviour(int id)
	{
		if(m_activeCameraBehaviour != null && m_activeCameraBehaviour.id == id)
		{
			m_activeCameraBehaviour.Stop();
			m_activeCameraBehaviour = null;
		}

		m_cameraBehaviours.Remove(id);
	}

	public void RemoveCameraBehaviour(string name)
	{
		RemoveCameraBehaviour(name.GetHashCode());
	}

	public void RemoveAllCameraBehaviours()
	{
		if(m_activeCameraBehaviour != null)
		{
			m_activeCameraBehaviour.Stop();
			m_activeCameraBehaviour = null;
		}
		m_cameraBehaviours.Clear();
	}

	public void StartCameraBehaviour(int id)
	{
		StopCameraBehaviour();

		// An unknown id throws here after the previous behaviour has already been stopped.
		m_activeCameraBehaviour = m_cameraBehaviours[id];

		if(m_activeCameraBehaviour != null)
		{
			m_activeCameraBehaviour.Start();
		}
	}

	public void StartCameraBehaviour(string name)
	{
		StartCameraBehaviour(name.GetHashCode());
	}

	public void StopCameraBehaviour()
	{
		if(m_activeCameraBehaviour != null)
		{
			m_activeCameraBehaviour.Stop();
			m_activeCameraBehaviour = null;
		}
	}

	#endregion
}
