/*
 * A list of LevelStep objects that share one phase id. The Insert and Add overloads stamp that id
 * onto each step before storing it, then return the step.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPhase : List<LevelStep> {
	
	private int levelPhaseID;

	public LevelPhase(int _id = 0)
	{
		levelPhaseID = _id;
	}

	// Missions may pass their own Phases enum value.
	public LevelPhase(System.Enum _id) : this(System.Convert.ToInt32(_id)) { }

	public LevelStep Insert(int index, LevelStep step)
	{
		step.levelPhaseID = levelPhaseID;
		base.Insert(index, step);
		return step;
	}

	public LevelStep Add(LevelStep step)
	{
		step.levelPhaseID = levelPhaseID;
		base.Add(step);
		return step;
	}

}
