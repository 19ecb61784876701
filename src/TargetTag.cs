/*
 * Keeps a static registry of tags keyed by Name. Each enable removes any entry with the same name
 * and then adds this tag, so a name appears at most once after each add.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TargetTag : MonoBehaviour
{
	public static List<TargetTag> AllTargetTags = new List<TargetTag>();
	public bool IsWaypoint = false;
	public bool IsMainTarget = false;
	public bool IsAirTarget = false;
	public string Name = string.Empty;
	public float Distance = 10000f;
	public float OnDistance = 1500f;

	public void SetIsWaypoint()
	{
		IsWaypoint = true;
	}

	void OnEnable()
	{
		AllTargetTags.RemoveAll(x => x.Name.Equals(this.Name));
		AllTargetTags.Add(this);
	}

	/// <summary>
	/// Disabling leaves the tag in the list; only destruction removes it.
	/// </summary>
	void OnDestroy()
	{
		if (AllTargetTags.Contains(this))
		{
			AllTargetTags.Remove(this);
		}
	}
}
