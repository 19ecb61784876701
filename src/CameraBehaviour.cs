/*
 * Base class for camera behaviours driven by a shared state machine. Subclasses plug their work
 * into the start, update, stop and end action delegates; Start, Stop and End run the matching
 * delegate, set the state and raise the matching event with the behaviour's id. Update does work
 * only while the state is EXECUTING.
 */
using System;

public abstract class CameraBehaviour
{
	#region Types

	public enum States
	{
		NOT_INITIALIZED,
		READY_TO_START,
		EXECUTING,
		ENDED
	}

	#endregion
	#region Attributes

	private string m_name;
	private int m_id;

	protected States m_state = States.NOT_INITIALIZED;

	protected Action m_startAction;
	protected Action m_updateAction;
	protected Action m_stopAction;
	protected Action m_endAction;

	#endregion

	#region Events

	public Action<int> OnStart;
	public Action<int> OnUpdate;
	public Action<int> OnStop;
	public Action<int> OnEnd;

	#endregion

	#region Constructors

	protected CameraBehaviour(string name)
	{
		m_name = name;
		// The id is the hash of the name, so behaviours with equal names get equal ids, and
		// CameraManager's name overloads find them by the same hash; name must not be null.
		m_id = name.GetHashCode();
	}

	#endregion

	#region Properties

	public string name
	{
		get{ return m_name; }
	}

	public int id
	{
		get{ return m_id; }
	}

	public States state
	{
		get{ return m_state; }
	}

	#endregion

	#region Abstract Methods

	public abstract string GetTypeName();

	public abstract int GetTypeId();

	public abstract CameraBehaviourParams GetParams();

	public abstract void SetParams(CameraBehaviourParams cameraBehaviourParams);

	#endregion

	#region Public Methods

	public void Start()
	{
		// The action runs before the state changes, so it still sees the previous state.
		m_startAction.InvokeSafe();
		m_state = States.EXECUTING;
		OnStart.InvokeSafe(id);
	}

	public void Update()
	{
		if(m_state == States.EXECUTING)
		{
			m_updateAction.InvokeSafe();
			OnUpdate.InvokeSafe(id);
		}
	}

	public void Stop()
	{
		m_stopAction.InvokeSafe();
		m_state = States.READY_TO_START;
		OnStop.InvokeSafe(id);
	}

	#endregion

	#region Protected Methods

	/// <summary>
	/// Protected, so only a subclass can end itself, typically from its own update work.
	/// </summary>
	protected virtual void End()
	{
		m_endAction.InvokeSafe();
		m_state = States.ENDED;
		OnEnd.InvokeSafe(id);
	}

	#endregion
}
