/*
 * Holds an aircraft's starting setup: startPotenza, speed, gear, flap, tank levels, the state and
 * efficiency of each of four engines, and a damage record. The constructors choose an in-flight or
 * on-ground preset through Init. The two setters overwrite all four engines at once, and the array
 * properties pack the four per-engine fields in engine order 1 to 4.
 */
using UnityEngine;

public class InitialAircraftState {
	
	
	/// <summary>
	/// Builds a new four-element array on each read, so writing into the returned array leaves the
	/// fields unchanged.
	/// </summary>
	public Engine.EngineState[] StartEngineStates { get { return new[] { startEngine1State, startEngine2State, startEngine3State, startEngine4State }; } }
	public float[] EngineEfficencies { get { return new[] { engine1Efficency, engine2Efficency, engine3Efficency, engine4Efficency }; } }
	
	public eGearState startGearState;
	public float startFlap;
	
	public float startTankLeft= 0.1f;
	public float startTankRight = 0.1f;
	
	public float startPotenza = 0.75f;
	public float startSpeed = 125f;
	

	
	public Engine.EngineState startEngine1State = Engine.EngineState.Started;
	public Engine.EngineState startEngine2State = Engine.EngineState.Started;
	public Engine.EngineState startEngine3State = Engine.EngineState.Started;
	public Engine.EngineState startEngine4State = Engine.EngineState.Started;
	
	public float engine1Efficency=1;
	public float engine2Efficency=1;
	public float engine3Efficency=1;
	public float engine4Efficency=1;
	
	public DamagesManager damageStatus = new DamagesManager();
	
	
	public InitialAircraftState(bool fly)
	{
		Init(fly,true);
	}
	
	public InitialAircraftState(bool fly,bool engineOn)
	{
		Init(fly,engineOn);	
	}
	

	/// <summary>
	/// Ignores level and aircraft and sets the same values as the in-flight preset of Init. Engine
	/// states keep their field defaults.
	/// </summary>
	public InitialAircraftState( int level,string aircraft)
	{
		startPotenza = 0.75f;
		startSpeed = 125f;
		startGearState = eGearState.UP;
	}
	
	public void setEfficencyForAllEngines(float ef){
		engine1Efficency = engine2Efficency = engine3Efficency = engine4Efficency = ef;
	}
	
	public void setStartEngineState(Engine.EngineState state)
	{
		startEngine1State = startEngine2State =startEngine3State = startEngine4State = state;
	}
	
	/// <summary>
	/// On the ground, startPotenza and speed drop to zero and the gear goes down. Engines are
	/// switched Off only when engineOn is false; otherwise they keep their current state.
	/// </summary>
	void Init(bool fly, bool engineOn)
	{
		if (fly)
		{
			startPotenza = 0.75f;
			startSpeed = 125f;
			startGearState = eGearState.UP;
		}
		else
		{
			startPotenza = 0;
			startSpeed = 0;
			startGearState = eGearState.DOWN;
			if (!engineOn) setStartEngineState(Engine.EngineState.Off);
		}
	}
}
