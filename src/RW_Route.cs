/*
 * Groups one route's chosen RW_Sid, RW_Star and RW_Approach with their selected transitions.
 */
using UnityEngine;

[System.Serializable]
public class RW_Route {
	public RW_Sid Sid;
    public RW_Transition SidTransition;
	public RW_Star Star;
	public RW_Approach Approach;
    public RW_Transition ApproachTransition;
}
