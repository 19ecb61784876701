/*
 * Shows a HUD pin for one flight-path point. Each LateUpdate picks a target opacity and box colour
 * from whether a mission target is selected and how this point's index compares with the next
 * flight point, eases toward them, and turns Main off when the pin is nearly invisible. Visible
 * pins are kept within 28000 of the camera, and the next point, when off screen, is moved to the
 * screen edge toward it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudPinFlightPoint : HudPinBase
{

	public Text Ident;
	public Text Limits;
	public Image BoxImage;
	public Image OutlineRunway;

	public Color NormalColor;
	public Color NextColor;
	public Color CustomColor;

	private RW_FlightPointTarget flightPointTarget;

	private float targetAlpha = 0;
	private Color targetColor = Color.white;

	public void Initialize(RW_FlightPointTarget flightPointTarget, float _verticalOffset)
	{
		this.flightPointTarget = flightPointTarget;
		bool isRunway = flightPointTarget.flightPoint != null && (flightPointTarget.flightPoint.Type == "Y" || flightPointTarget.flightPoint.Ident == "TARGET");
		this.OutlineRunway.enabled = isRunway;
		
		if(!flightPointTarget.CustomTarget)
		{
			this.Ident.text = flightPointTarget.flightPoint.Ident;
			float alt = flightPointTarget.flightPoint.Altitude;
			if (flightPointTarget.flightPoint.Airport != null)
			{
				alt -= flightPointTarget.flightPoint.Airport.Elevation;
			}
			// Altitude is taken above the airport when one is set, converted through MapUtils and
			// rounded to the nearest hundred, so 3456 after conversion rounds to 3500.
			this.Limits.text = StringExt.Format("{0:0,000} ft", Mathf.Round(alt / MapUtils.meterToFeetDivision / 100) * 100);
			this.Distance = flightPointTarget.Distance;
		}
		else
		{
			this.Ident.text = StateManager.ActiveStateManager.CustomTarget.Ident;
			this.Limits.text = string.Empty;
			this.Limits.enabled = false;
			this.Distance = 0;
		}
	}

	void LateUpdate()
	{
		if(this.flightPointTarget != null)
		{
			// Without a selected mission target only the custom target's pin shows; with one, the
			// custom pin is hidden.
			if (!StateManager.ActiveStateManager.missionTargetSelected)
			{
				if (flightPointTarget.CustomTarget)
				{
					this.Ident.text = StateManager.ActiveStateManager.CustomTarget.Ident;
					this.targetAlpha = 1;
					this.targetColor = this.CustomColor;
				}
				else
				{
					this.targetAlpha = 0;
					this.targetColor = Color.white;
				}
			}
			else
			{
				if(flightPointTarget.CustomTarget)
				{
					this.targetAlpha = 0;
					this.targetColor = Color.white;
				}
				else
				{
					if (flightPointTarget.PointIndex == Level_LiveBase.NextFlightPointIndex)
					{
						// The limits line is hidden on the last flight-path point unless that
						// point is the TARGET.
						this.Limits.enabled = flightPointTarget.PointIndex < RW_Main.Flight.FlightPath.Count - 1 || this.Ident.text == "TARGET";
						if (this.flightPointTarget.Distance > 400)
							this.targetAlpha = 1;
						else
						{
							this.targetAlpha = 0;
						}
						this.targetColor = this.NextColor;
					}
					else if (flightPointTarget.PointIndex > Level_LiveBase.NextFlightPointIndex)
					{
						if (this.flightPointTarget.Distance < 600000)
						{
							this.Limits.enabled = false;
							// Later points within 600000 range from 0.3 opacity at 30000 or more
							// to 1 at 5000 or less; earlier points are hidden.
							this.targetAlpha = Mathf.Clamp(Mathf.InverseLerp(30000, 5000, this.flightPointTarget.Distance),0.3f, 1f);
							this.targetColor = this.NormalColor;
						}
						else
						{
							this.targetColor = Color.white;
							this.targetAlpha = 0;
						}
					}
					else
					{
						this.targetColor = Color.white;
						this.targetAlpha = 0;
					}
				}
			}

			Level_LiveBase _level = Level.ActiveLevel as Level_LiveBase;
			// An active taxiway ribbon hides every flight-point pin.
			if (_level != null && _level.taxiwayPathRibbon != null && _level.taxiwayPathRibbon.IsActive)
				this.targetAlpha = 0;

			this.Distance = this.flightPointTarget.Distance;

			// Closes a Time.deltaTime · 2 fraction of the gap each frame, about 3% at 60 frames a
			// second.
			this.canvasGroup.alpha = Mathf.Lerp(this.canvasGroup.alpha, this.targetAlpha, Time.deltaTime * 2);
			this.BoxImage.color = Color.Lerp(this.BoxImage.color, this.targetColor, Time.deltaTime * 2);

			// Main turns off as soon as the target is near zero, even while canvas opacity is
			// still fading.
			if (this.targetAlpha < 0.01f)
			{
				if (this.Main.activeSelf)
					this.Main.SetActive(false);
				return;
			}

			if (this.flightPointTarget.PointIndex == RW_Main.Flight.FlightPath.Count - 1)
			{
				// The final point's pin disappears within 1000, or within 4000 when it is not the
				// TARGET.
				if (this.Distance < 1000 || (this.Distance < 4000 && this.Ident.text != "TARGET"))
				{
					if (this.Main.activeSelf)
						this.Main.SetActive(false);
					return;
				}
			}

			if (!this.Main.activeSelf)
				this.Main.SetActive(true);

			if (this.Distance > 28000)
			{
				Vector3 up = flightPointTarget.transform.position - Camera.main.transform.position;
				this.transform.position = Camera.main.transform.position + up.normalized * 28000;
			}
			else
			{
				this.transform.position = flightPointTarget.transform.position;
			}
			if(this.flightPointTarget.PointIndex == Level_LiveBase.NextFlightPointIndex)
			{
				Vector3 pointInViewportPoint = Level.ActiveLevel.currentMainCamera.WorldToViewportPoint(flightPointTarget.transform.position);
				Vector2 offsetFromCenter = new Vector2(pointInViewportPoint.x - 0.5f, pointInViewportPoint.y - 0.5f);
				// Only a point outside the central 0.45 band on either axis is moved to the edge.
				if (Mathf.Abs(offsetFromCenter.x) > 0.45f || Mathf.Abs(offsetFromCenter.y) > 0.45f)
				{
					float angle;
					// Points behind the camera, with z not positive, take the opposite 1.5705
					// shift from points in front.
					if (pointInViewportPoint.z > 0f)
					{
						angle = Mathf.Atan2(offsetFromCenter.x, offsetFromCenter.y) - 1.5705f;
					}
					else
					{
						angle = Mathf.Atan2(offsetFromCenter.x, offsetFromCenter.y) + 1.5705f;
					}
					float cos = Mathf.Cos(angle);
					float sin = Mathf.Sin(angle);
					// A zero cos or sin yields an infinite distance, not an error, and the max and
					// min steps below never pick it as the nearest border.
					float distanceToLeft = -0.5f / cos;
					float distanceToRight = 0.5f / cos;
					float distanceToTop = -0.5f / sin;
					float distanceToBottom = 0.5f / sin;
					float edgeDistance = Mathf.Max(0f, distanceToLeft);
					edgeDistance = Mathf.Max(edgeDistance, distanceToRight);
					edgeDistance = Mathf.Max(edgeDistance, distanceToTop);
					edgeDistance = Mathf.Max(edgeDistance, distanceToBottom);
					// edgeDistance ends as the nearest positive border hit. For example, pointing straight
					// right gives 0.5, so x = 0.5 + 0.5·0.9 = 0.95.
					if (distanceToLeft > 0f)
					{
						edgeDistance = Mathf.Min(edgeDistance, distanceToLeft);
					}
					if (distanceToRight > 0f)
					{
						edgeDistance = Mathf.Min(edgeDistance, distanceToRight);
					}
					if (distanceToTop > 0f)
					{
						edgeDistance = Mathf.Min(edgeDistance, distanceToTop);
					}
					if (distanceToBottom > 0f)
					{
						edgeDistance = Mathf.Min(edgeDistance, distanceToBottom);
					}
					// The 0.9 factor keeps the pin inside the edge, at depth 1000 in front of the
					// camera.
					this.transform.position = Level.ActiveLevel.currentMainCamera.ViewportToWorldPoint(new Vector3(0.5f + edgeDistance * cos * 0.9f, 0.5f - edgeDistance * sin * 0.9f, 1000f));
				}
			}
		}
	}
}
