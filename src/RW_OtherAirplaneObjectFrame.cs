/*
 * Replay frame that adds landing-gear visibility to the base frame.
 */
using UnityEngine;

public class RW_OtherAirplaneObjectFrame : ObjectFrame
{
	public bool gear;
}
