/*
 * ScriptableObject base for behaviour parameters, holding a type name, a type id derived from that
 * name's hash, and a camera reference that is not serialized. The setter, OnValidate and Init all
 * recompute the id whenever the name is assigned.
 */
using UnityEngine;

public abstract class CameraBehaviourParams : ScriptableObject
{
	#region Attributes

	[SerializeField]
	private string m_typeName;

	[SerializeField]
	private int m_typeId;

	private Camera m_camera;

	#endregion

	#region Constructors

	protected CameraBehaviourParams(){}

	#endregion

	#region Properties

	public string typeName
	{
		get{ return m_typeName; }
		set{ 
			m_typeName = value;
			// A null name gives id 0 rather than a hash.
			m_typeId = value != null ? value.GetHashCode() : 0;
		}
	}

	public int typeId
	{
		get{ return m_typeId; }
	}

	public Camera camera
	{
		get{ return m_camera; }
		set{ m_camera = value; }
	}

	#endregion

	#region Unity Methods

	protected virtual void OnValidate()
	{
		m_typeId = m_typeName.GetHashCode();
	}

	#endregion

	#region Protected Methods

	protected void Init(string typeName, Camera camera)
	{
		m_typeName = typeName;
		m_typeId = typeName.GetHashCode();
		m_camera = camera;
	}

	#endregion
}
