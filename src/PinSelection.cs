/*
 * Declares a PinBase subtype with a zoom limit and an empty, overridable Update.
 */
using UnityEngine;

public class PinSelection : PinBase
{
	public float ZoomDetailUpLimit = 0.02f;

	public PinSelection() 
	{
	}
	
	protected virtual void Update()
	{
	}
}
