/*
 * A replay snapshot that maps each recorded GameObject to its ObjectFrame.
 */
using UnityEngine;
using System.Collections.Generic;


public class ReplayFrame
{
	public Dictionary<GameObject, ObjectFrame> ObjectFrames = new Dictionary<GameObject, ObjectFrame>();
}
