/*
 * Freezes the map's movement while this widget is held pressed.
 */
using UnityEngine;

public class GUI_LockMapInput : MonoBehaviour
{
	public MapManager map;

	private void OnPress(bool isPressed)
	{
		this.map.mapMove.Frozen = isPressed;
	}
}
