/*
 * Keeps a HUD pin on one taxiway point, labels it from the point's index, and fades, tints and
 * shows arrows according to how that index relates to Level_LiveBase.NextTaxiwayPointIndex.
 * Initialize must run before LateUpdate. Each frame LateUpdate follows the point and pins the next
 * two points to the screen edge when they leave the middle of the view. It then writes the
 * pin-to-aircraft distance back into the target, and the next frame's rules read it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudPinTaxiwayPoint : HudPinBase
{
	/// <summary>
	/// Seeds the target's Distance so the first LateUpdate already has a value to test; the label
	/// is "A" plus PointIndex, for example A3.
	/// </summary>
	public void Initialize(RW_TaxiwayPointTarget taxiwayPointTarget, float _verticalOffset)
	{
		this.taxiwayPointTarget = taxiwayPointTarget;
		this.verticalOffset = _verticalOffset;
		this.Ident.text = "A" + taxiwayPointTarget.PointIndex.ToString();
		base.transform.position = taxiwayPointTarget.transform.position + Vector3.up * this.verticalOffset;
		taxiwayPointTarget.Distance = Vector3.Distance(base.transform.position, Level.ActiveLevel.ActiveAircraft.transform.position);
	}

	private void LateUpdate()
	{
		if (this.taxiwayPointTarget != null)
		{
			base.transform.position = this.taxiwayPointTarget.transform.position + Vector3.up * this.verticalOffset;
			bool isEdgePinned = false;
			if (this.taxiwayPointTarget.PointIndex == Level_LiveBase.NextTaxiwayPointIndex || this.taxiwayPointTarget.PointIndex == Level_LiveBase.NextTaxiwayPointIndex + 1)
			{
				Vector3 viewportPoint = Level.ActiveLevel.currentMainCamera.WorldToViewportPoint(base.transform.position);
				Vector2 a = new Vector2(viewportPoint.x - 0.5f, viewportPoint.y - 0.5f);
				// Pins once the viewport point leaves the centered 0.9-wide square, that is when x
				// or y is below 0.05 or above 0.95.
				if (Mathf.Abs(a.x) > 0.45f || Mathf.Abs(a.y) > 0.45f)
				{
					float angle;
					// Example: a point to the right, a = (0.5, 0), gives atan2 = 1.5708 and an
					// angle near 0, so the pin lands at x = 0.5 + 0.5 * 0.9 = 0.95. A point behind
					// the camera (z not above 0) with the same a gives an angle near 3.14 and x
					// near 0.05, the opposite side.
					if (viewportPoint.z > 0f)
					{
						angle = Mathf.Atan2(a.x, a.y) - 1.5705f;
					}
					else
					{
						angle = Mathf.Atan2(a.x, a.y) + 1.5705f;
					}
					// edgeDistance becomes the smallest positive step along (cos, sin) that reaches the
					// ±0.5 square. With cos = 1 and sin = 0 the sine terms are ±infinity, so the
					// result is 0.5.
					float cos = Mathf.Cos(angle);
					float sin = Mathf.Sin(angle);
					float distanceToLeft = -0.5f / cos;
					float distanceToRight = 0.5f / cos;
					float distanceToTop = -0.5f / sin;
					float distanceToBottom = 0.5f / sin;
					float edgeDistance = Mathf.Max(0f, distanceToLeft);
					edgeDistance = Mathf.Max(edgeDistance, distanceToRight);
					edgeDistance = Mathf.Max(edgeDistance, distanceToTop);
					edgeDistance = Mathf.Max(edgeDistance, distanceToBottom);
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
					// The y term is subtracted, the 0.9 factor keeps the pin inside the edge, and
					// the depth is 5 units beyond the near clip plane.
					base.transform.position = Level.ActiveLevel.currentMainCamera.ViewportToWorldPoint(new Vector3(0.5f + edgeDistance * cos * 0.9f, 0.5f - edgeDistance * sin * 0.9f, Level.ActiveLevel.currentMainCamera.nearClipPlane + 5f));
					isEdgePinned = true;
				}
			}
			if (this.taxiwayPointTarget.PointIndex == Level_LiveBase.NextTaxiwayPointIndex)
			{
				// The next point shows when it is farther than 50 or edge-pinned; its arrows
				// follow that alpha only when it is nearer than 300 and not pinned.
				if (this.taxiwayPointTarget.Distance > 50f || isEdgePinned)
				{
					this.targetAlpha = 1f;
				}
				else
				{
					this.targetAlpha = 0f;
				}
				this.targetColor = this.NextColor;
				if (this.taxiwayPointTarget.Distance < 300f && !isEdgePinned)
				{
					this.targetArrowsAlpha = this.targetAlpha;
				}
				else
				{
					this.targetArrowsAlpha = 0f;
				}
			}
			else if (this.taxiwayPointTarget.PointIndex == Level_LiveBase.NextTaxiwayPointIndex + 1)
			{
				// Fades in as the aircraft approaches: Distance 1750 gives 0.5, anything from 3000
				// up is held at 0.3, and 500 or less gives 1.
				this.targetAlpha = Mathf.Clamp(Mathf.InverseLerp(3000f, 500f, this.taxiwayPointTarget.Distance), 0.3f, 1f);
				this.targetColor = this.NormalColor;
				this.targetArrowsAlpha = 0f;
			}
			else
			{
				this.targetColor = Color.white;
				this.targetAlpha = 0f;
				this.targetArrowsAlpha = 0f;
			}
			// Measured from the pin's final position, so while edge-pinned it is the distance to
			// the screen-space point, not to the taxiway point.
			this.taxiwayPointTarget.Distance = Vector3.Distance(base.transform.position, Level.ActiveLevel.ActiveAircraft.transform.position);
			// Eases toward the targets by deltaTime * 2 of the remaining gap each frame, about 3%
			// at 60 frames per second.
			this.canvasGroup.alpha = Mathf.Lerp(this.canvasGroup.alpha, this.targetAlpha, Time.deltaTime * 2f);
			this.BoxImage.color = Color.Lerp(this.BoxImage.color, this.targetColor, Time.deltaTime * 2f);
			this.canvasGroupLeftArrow.alpha = Mathf.Lerp(this.canvasGroupLeftArrow.alpha, this.targetArrowsAlpha, Time.deltaTime * 2f);
			this.canvasGroupRightArrow.alpha = this.canvasGroupLeftArrow.alpha;
			// Points already passed are deactivated once their target alpha is 0; points beyond
			// the next two keep Main active at alpha 0.
			if (this.targetAlpha < 0.01f && this.taxiwayPointTarget.PointIndex < Level_LiveBase.NextTaxiwayPointIndex)
			{
				if (this.Main.activeSelf)
				{
					this.Main.SetActive(false);
				}
				return;
			}
		}
	}

	public Text Ident;

	public Image BoxImage;

	public Color NormalColor;

	public Color NextColor;

	public Color CustomColor;

	public CanvasGroup canvasGroupLeftArrow;

	public CanvasGroup canvasGroupRightArrow;

	public Image arrowRight;

	public Image arrowLeft;

	private float verticalOffset;

	private RW_TaxiwayPointTarget taxiwayPointTarget;

	private float targetAlpha;

	private float targetArrowsAlpha;

	private Color targetColor = Color.white;
}
