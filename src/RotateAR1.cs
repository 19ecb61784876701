/*
 * Orbits AircraftCamera around this object in response to touch or mouse drags, unless AutoRotate
 * is on, in which case it only spins the object about world Y. Drags build a live offset
 * (TargetPanDelta, TargetZoomDelta) that is added to the committed TargetPan and TargetZoom on
 * release. Each frame, the current angles and zoom ease toward the committed value plus the live
 * offset. The camera is then placed at z -20, rotated around this object, and its field of view is
 * set from the zoom.
 */
using System;
using UnityEngine;

public class RotateAR1 : MonoBehaviour
{
    public Transform AircraftCamera;
	public bool AutoRotate = true;

	protected int mousedown = -1;
	protected int fingerId1 = -1;
	protected int fingerId2 = -1;

	/// <summary>
	/// Screen coordinates start at the bottom left, so this rectangle spans the top 90% of the
	/// screen and ignores presses in the bottom tenth.
	/// </summary>
	protected Rect rectBoundingBox = new Rect();
    protected Vector2 firstTouchPosition = Vector2.zero;
	protected Vector2 secondTouchPosition = Vector2.zero;

	/// <summary>
	/// Pan and zoom targets stay in -1..1, and the delta fields hold the drag still in progress.
	/// </summary>
	protected Vector2 TargetPan = Vector2.zero;
	protected Vector2 TargetPanDelta = Vector2.zero;

	protected float TargetZoom = 0.0f;
	protected float TargetZoomDelta = 0.0f;

	protected bool dragging = false;
	protected float initialDistance = 0.0f;

	private float currentX = 0.0f;
	private float currentY = 0.0f;
	private float currentZoom = 0.0f;

	void Start () 
	{
		rectBoundingBox = new Rect(0.0f, 0.1f * Screen.height, Screen.width, 0.9f * Screen.height);
	}

	public void Reset()
	{
		currentX = 0.0f;
		currentY = 0.0f;
		currentZoom = 0.0f;

		TargetZoom = 0.0f;
		TargetZoomDelta = 0.0f;

		// After the scaling in Update, this pan gives a yaw of -72 degrees (-0.4 * 180) and a
		// pitch of 12 degrees (0.3 * 40).
		TargetPan = new Vector2(-0.4f, 0.3f);
		TargetPanDelta = Vector2.zero;

		dragging = false;
		mousedown = -1;
		initialDistance = 0.0f;

		fingerId1 = -1;
		fingerId2 = -1;
	}

	protected virtual void Update () 
	{
		if(AutoRotate)
		{
		try
				{
					transform.Rotate(0, 15 * Time.deltaTime, 0, Space.World);
				}
				catch
				{
				}

		// Returning here skips all camera placement below, so the camera does not follow while
		// auto-rotating.
		return;
		}

		if(!Master.InputKeyboard)
		{
			int i;
			for (i = 0; i < Input.touches.Length; i++) 
			{
				Touch touch = Input.touches [i];

				switch(touch.phase)
				{
				case TouchPhase.Began:
					if(rectBoundingBox.Contains(touch.position))
					{
						// The first touch inside the rectangle becomes finger one. Any later touch
						// overwrites finger two, even if finger two is already set.
						if(fingerId1 == -1)
						{
							// Dividing by the screen size gives 0..1 for on-screen points.
							firstTouchPosition = new Vector2(Mathf.Clamp(touch.position.x/Screen.width,-1.0f,1.0f), Mathf.Clamp(touch.position.y/Screen.height, -1.0f,1.0f));
							fingerId1 = touch.fingerId;
						}
						else
						{
							secondTouchPosition = new Vector2(Mathf.Clamp(touch.position.x/Screen.width,-1.0f,1.0f), Mathf.Clamp(touch.position.y/Screen.height, -1.0f,1.0f));
							fingerId2 = touch.fingerId;
						}
					}
					break;
				case TouchPhase.Moved:
					if(fingerId2 == -1)
					{
						if(touch.fingerId == fingerId1)
						{
							// Start minus current, so a drag of 0.1 screen widths to the left
							// gives x = 0.1, and the delta becomes 0.5 once dragging.
							Vector2 temp = firstTouchPosition - new Vector2(Mathf.Clamp(touch.position.x/Screen.width,-1.0f,1.0f), Mathf.Clamp(touch.position.y/Screen.height, -1.0f,1.0f));

							if(!dragging)
							{
								// Movement must exceed 5% of the screen before a drag counts, so
								// small jitter is still treated as a tap.
								if(temp.magnitude > 0.05f)
									dragging = true;
							}
				
							if (dragging)
							{
								TargetPanDelta = temp * 5.0f;
							}
						}
					}
					else
					{
						dragging = true;

						if(touch.fingerId == fingerId1)
							firstTouchPosition = new Vector2(Mathf.Clamp(touch.position.x/Screen.width,-1.0f,1.0f), Mathf.Clamp(touch.position.y/Screen.height, -1.0f,1.0f));
						else if(touch.fingerId == fingerId2)
							secondTouchPosition = new Vector2(Mathf.Clamp(touch.position.x/Screen.width,-1.0f,1.0f), Mathf.Clamp(touch.position.y/Screen.height, -1.0f,1.0f));
					}
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					if(touch.fingerId == fingerId1)
					{
						// A release without a drag recentres the pan and the zoom.
						if(!dragging)
						{
							TargetPan = Vector2.zero;
							TargetZoom = 0.0f;
						}
						else
						{
							TargetPan = new Vector2(Mathf.Clamp(TargetPan.x + TargetPanDelta.x,-1.0f,1.0f), Mathf.Clamp(TargetPan.y + TargetPanDelta.y, -1.0f,1.0f));
						}

						TargetPanDelta = Vector2.zero;

						dragging = false;
						fingerId1 = -1;
					}
					if(touch.fingerId == fingerId2)
					{
						TargetZoom = Mathf.Clamp( TargetZoom + TargetZoomDelta, -1.0f,1.0f);
						initialDistance = 0.0f;
						TargetZoomDelta = 0.0f;

						secondTouchPosition = Vector2.zero;
						fingerId2 = -1;
					}
					break;
				}
			}

			if(fingerId2 > -1)
			{
				if(initialDistance == 0.0f)
					initialDistance = Vector2.Distance(firstTouchPosition, secondTouchPosition);

				// If the fingers start 0.2 apart and spread to 0.3, the delta is -0.5, which
				// narrows the field of view toward 45 degrees.
				TargetZoomDelta = (initialDistance - Vector2.Distance(firstTouchPosition, secondTouchPosition)) * 5.0f;
			}
		}
		else
		{
		// Only one mouse button is tracked at a time. If both are pressed in the same frame, the
		// right button wins because it is assigned last.
		if ((mousedown == -1))
			{
				if (Input.GetMouseButtonDown(0))
				{
					if(!rectBoundingBox.Contains(Input.mousePosition))
						return;

					mousedown = 0;
					firstTouchPosition = new Vector2(Mathf.Clamp(Input.mousePosition.x/Screen.width,-1.0f,1.0f), Mathf.Clamp(Input.mousePosition.y/Screen.height, -1.0f,1.0f));
				}
				
				if (Input.GetMouseButtonDown(1))
				{
					if(!rectBoundingBox.Contains(Input.mousePosition))
						return;

					mousedown = 1;
					firstTouchPosition = new Vector2(Mathf.Clamp(Input.mousePosition.x/Screen.width,-1.0f,1.0f), Mathf.Clamp(Input.mousePosition.y/Screen.height, -1.0f,1.0f));
				}
			}
			else
			{
				if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
				{
					if(!dragging)
					{
						TargetPan = Vector2.zero;
						TargetZoom = 0.0f;
					}
					else
					{
						TargetPan = new Vector2(Mathf.Clamp(TargetPan.x + TargetPanDelta.x,-1.0f,1.0f), Mathf.Clamp(TargetPan.y + TargetPanDelta.y, -1.0f,1.0f));
						TargetZoom = Mathf.Clamp( TargetZoom + TargetZoomDelta, -1.0f,1.0f);
					}
					
					TargetPanDelta = Vector2.zero;

					TargetZoomDelta = 0.0f;
					
					mousedown = -1;
					dragging = false;

					return;
				}

				Vector2 temp = firstTouchPosition - new Vector2(Mathf.Clamp(Input.mousePosition.x/Screen.width,-1.0f,1.0f), Mathf.Clamp(Input.mousePosition.y/Screen.height, -1.0f,1.0f));

				if(!dragging)
				{
					if(temp.magnitude > 0.05f)
						dragging = true;
				}
				
				if (dragging)
				{
					// A left drag pans, and a right drag zooms using only its horizontal movement.
					if(mousedown == 0)
						TargetPanDelta = temp * 5.0f;

					if (mousedown == 1)
						TargetZoomDelta = temp.x * 5.0f;
				}
			}
		}

		// The pan maps to ±180 degrees of yaw and ±40 degrees of pitch, eased at a rate of
		// deltaTime * 3.
		currentX = Mathf.Lerp(currentX, Mathf.Clamp(TargetPan.x + TargetPanDelta.x,-1.0f,1.0f) * 180.0f, Time.deltaTime * 3.0f);
		currentY = Mathf.Lerp(currentY, Mathf.Clamp(TargetPan.y + TargetPanDelta.y,-1.0f,1.0f) * 40.0f, Time.deltaTime * 3.0f);	
		currentZoom = Mathf.Lerp(currentZoom, Mathf.Clamp(TargetZoom + TargetZoomDelta, -1.0f,1.0f), Time.deltaTime * 5.0f);
		
		AircraftCamera.position = new Vector3(transform.position.x, transform.position.y, -20.0f);

		AircraftCamera.rotation = Quaternion.identity;
		// The camera is pitched about X first and then yawed about Y, both around this object.
		AircraftCamera.RotateAround(transform.position, Vector3.right, currentY);
		AircraftCamera.RotateAround(transform.position, Vector3.up, -currentX);

		// A zoom of -1..1 gives a field of view of 30..90 degrees.
		AircraftCamera.GetComponent<Camera>().fieldOfView = 60.0f + 30.0f * currentZoom;
	}
}
