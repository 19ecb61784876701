/*
 * Static shared defaults: pool size 250, off distance 4000.
 */
using UnityEngine;

public class RTreeManagerSettings  {

	public static int TreesPoolSize = 250;
	public static float OffDistance = 4000f;
}
