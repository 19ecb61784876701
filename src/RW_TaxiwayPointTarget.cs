/*
 * Marks one taxi route point in the world and drives its HUD pin, whose turn arrows can be
 * switched on.
 */
using UnityEngine;

public class RW_TaxiwayPointTarget : MonoBehaviour
{
	[System.NonSerialized]
	public HudPinTaxiwayPoint hudPinTaxiwayPoint;
	[System.NonSerialized]
	public Vector3 position;
	[System.NonSerialized]
	public int PointIndex;
	[System.NonSerialized]
	public float Distance;

	public void Initialize(GameObject hudPinTaxiwayPointObj, Vector3 position, int index)
	{
		this.position = position;
		this.PointIndex = index;

		transform.position = position;
		// As the last sibling, the pin draws above the other UI pins.
		hudPinTaxiwayPointObj.transform.SetAsLastSibling();
		hudPinTaxiwayPoint = hudPinTaxiwayPointObj.GetComponent<HudPinTaxiwayPoint>();
		hudPinTaxiwayPoint.Initialize(this, 2f);
	}

	/// <summary>
	/// Arrows are only ever turned on here.
	/// </summary>
	public void TurnRight()
	{
		if (hudPinTaxiwayPoint != null)
		{
			hudPinTaxiwayPoint.arrowRight.enabled = true;
		}
	}

	public void TurnLeft()
	{
		if (hudPinTaxiwayPoint != null)
		{
			hudPinTaxiwayPoint.arrowLeft.enabled = true;
		}
	}
}
