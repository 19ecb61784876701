/*
 * Draws waypoint icons as textured quads through the base quad renderer, using static tables of
 * texture rectangles and scale factors shared by every instance. The tables are filled lazily on
 * the first AddWayPoint call, and an icon id selects one entry from each list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RW_WaypointRender : RQuadsRender
{
	/// <summary>
	/// Each index holds one icon's data across uvStart, uvEnd and size, so the three lists must
	/// stay the same length.
	/// </summary>
	private void initData()
	{
		RW_WaypointRender.uvStart.Add(new Vector2(0.75f, 0.125f));
		RW_WaypointRender.uvEnd.Add(new Vector2(0.875f, 0.25f));
		RW_WaypointRender.uvStart.Add(new Vector2(0.875f, 0f));
		RW_WaypointRender.uvEnd.Add(new Vector2(1f, 0.125f));
		RW_WaypointRender.uvStart.Add(new Vector2(0.875f, 0.125f));
		RW_WaypointRender.uvEnd.Add(new Vector2(1f, 0.25f));
		RW_WaypointRender.uvStart.Add(new Vector2(0f, 0f));
		RW_WaypointRender.uvEnd.Add(new Vector2(0.5f, 0.5f));
		RW_WaypointRender.uvStart.Add(new Vector2(0f, 0.5f));
		RW_WaypointRender.uvEnd.Add(new Vector2(0.5f, 1f));
		RW_WaypointRender.uvStart.Add(new Vector2(0.75f, 0.25f));
		RW_WaypointRender.uvEnd.Add(new Vector2(1f, 0.5f));
		RW_WaypointRender.uvStart.Add(new Vector2(0.5f, 0.25f));
		RW_WaypointRender.uvEnd.Add(new Vector2(0.75f, 0.5f));
		RW_WaypointRender.size.Add(1f);
		RW_WaypointRender.size.Add(1.5f);
		RW_WaypointRender.size.Add(0.75f);
		RW_WaypointRender.size.Add(4f);
		RW_WaypointRender.size.Add(4f);
		RW_WaypointRender.size.Add(2f);
		RW_WaypointRender.size.Add(2f);
		// Without this flag, every call would append the entries again.
		RW_WaypointRender.init = true;
	}

	public void AddWayPoint(int iconId, Vector3 position, float sizex, float sizey)
	{
		if (!RW_WaypointRender.init)
		{
			this.initData();
		}
		// Icon ids start at 1, so id 1 maps to index 0, and ids outside 1 to 7 are ignored.
		iconId--;
		if (iconId < 0 || iconId >= RW_WaypointRender.size.Count)
		{
			return;
		}
		// Each quad axis is the caller's size times the icon's scale: id 4 with sizex 2 gives a
		// left vector of length 8.
		base.AddQuad(position, Vector3.left * sizex * RW_WaypointRender.size.ElementAt(iconId), Vector3.up * sizey * RW_WaypointRender.size.ElementAt(iconId), false, RW_WaypointRender.uvStart.ElementAt(iconId), RW_WaypointRender.uvEnd.ElementAt(iconId));
	}

	public static List<Vector2> uvStart = new List<Vector2>();

	public static List<Vector2> uvEnd = new List<Vector2>();

	public static List<float> size = new List<float>();

	public static bool init = false;
}
