/*
 * Labels another aircraft on the HUD: FixedUpdate keeps the pin on the aircraft and fades it with
 * distance, while UpdateEvery, scheduled every UpdateDisplayTime seconds while enabled, rotates
 * the label's second line through six details.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudPinAirplane : HudPinBase
{

	public Text Airplane;
	public float UpdateDisplayTime = 1;

	private RW_OtherAirplane otherAirplane;
	private int displayMode = 0;

	public void Initialize(RW_OtherAirplane otherAirplane)
	{
		// Places and fills the pin at once instead of waiting for the first physics step and the
		// first scheduled update.
		this.otherAirplane = otherAirplane;
		this.Airplane.text = otherAirplane.flight.Aircraft.ID;
		this.Distance = otherAirplane.Distance;
		this.FixedUpdate();
		this.UpdateEvery();
	}

	private void FixedUpdate()
	{
		if(this.otherAirplane != null)
		{
			// Opacity rises from 0.3 at 40000 or more to 1 at 10000 or less; 25000 gives 0.5.
			this.canvasGroup.alpha = Mathf.Clamp(Mathf.InverseLerp(40000, 10000, this.otherAirplane.Distance),0.3f, 1f);
			this.Distance = otherAirplane.Distance;
			this.transform.position = otherAirplane.transform.position;
		}
	}

	void OnEnable()
	{
		// The interval is read on enable, so a changed UpdateDisplayTime applies from the next
		// enable.
		this.InvokeRepeating("UpdateEvery", UpdateDisplayTime, UpdateDisplayTime);
	}

	void OnDisable()
	{
		this.CancelInvoke("UpdateEvery");
	}

	private void UpdateEvery()
	{
		if(this.otherAirplane != null && otherAirplane.Distance > 2000)
		{
			switch(displayMode)
			{
				case 0:
					this.Airplane.text = string.Format("{0}\n{1}", this.otherAirplane.flight.Aircraft.ID, this.otherAirplane.flight.CarrierAndNumber);
					break;

				case 1:
					this.Airplane.text = string.Format(Master.AppCulture, "{0}\n{1:#,##0} ft", this.otherAirplane.flight.Aircraft.ID, this.otherAirplane.transform.position.y / MapUtils.meterToFeetDivision);
					break;

				case 2:
					this.Airplane.text = string.Format(Master.AppCulture, "{0}\n{1:#,##0} kn", this.otherAirplane.flight.Aircraft.ID, this.otherAirplane.currentSpeed / MapUtils.meterToKnotDivision);
					break;

				case 3:
					this.Airplane.text = string.Format("{0}\n{1}", this.otherAirplane.flight.Aircraft.ID, this.otherAirplane.flight.airlineData.Name);
					break;

				case 4:
					this.Airplane.text = string.Format("{0}\n{1} - {2}", this.otherAirplane.flight.Aircraft.ID, this.otherAirplane.flight.departureAirport.IataCode, this.otherAirplane.flight.arrivalAirport.IataCode);
					break;

				case 5:
					this.Airplane.text = string.Format("{0}\n{1:#,##0} nm", this.otherAirplane.flight.Aircraft.ID, this.otherAirplane.Distance / MapUtils.meterToNauticMileDivision);
					break;
			}
		}
		else
		{
			this.Airplane.text = string.Empty;
		}

		// The mode advances even while the label is blank within 2000, wrapping from 5 back to 0.
		displayMode = Mathf.FloorToInt(Mathf.Repeat(displayMode + 1, 6));
	}
}
