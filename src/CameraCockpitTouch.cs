/*
 * Turns touch, mouse or view-axis input into a cockpit look direction and zoom, while the view
 * sways with the aircraft's gust values. Input is read only while the game is playing and
 * unpaused, and touches or clicks must start inside one of two screen rectangles. Each gesture
 * keeps a live delta on top of a stored target. One-finger or left-mouse drags move the pan, and a
 * pinch or right-mouse drag moves the zoom. Releasing commits the delta, while a tap without a
 * drag recentres. Every frame the combined values are smoothed into the active InputManager. The
 * camera's local rotation is eased toward the pan angles plus sway and copied to the level's
 * cockpit camera.
 */
using UnityEngine;

public class CameraCockpitTouch : MonoBehaviour
{
	/// <summary>
	/// Screen-pixel rectangles with a bottom-left origin, matching Touch.position and
	/// Input.mousePosition; a gesture counts only if it starts inside either one.
	/// </summary>
	public Rect rectBoundingBox = new Rect(0f, 0f, 1f, 1f);
	public Rect rectBoundingBox1 = new Rect(0f, 0f, 1f, 1f);
    [HideInInspector]
    public bool InteractionEnabled = true;

    /// <summary>
    /// Set once a drag passes 0.05 of the screen, or as soon as a second finger moves. It decides
    /// whether a release commits the delta or recentres the view.
    /// </summary>
    protected bool dragging;
    protected float initialDistance;
    /// <summary>
    /// -1 when no mouse button is held; otherwise 0 (left, pan) or 1 (right, zoom).
    /// </summary>
    protected int mousedown = -1;
	
    /// <summary>
    /// Unity finger ids for the pan finger and the pinch finger; -1 means the slot is free.
    /// </summary>
    protected int fingerId1 = -1;
    protected int fingerId2 = -1;
	
    protected Vector2 firstTouchPosition = Vector2.zero;

    protected Vector2 secondTouchPosition= Vector2.zero;

    /// <summary>
    /// TargetPan holds committed pan in −1..1. TargetPanDelta is the uncommitted offset from the
    /// current drag and is added only until release.
    /// </summary>
    protected Vector2 TargetPan = Vector2.zero;
    protected Vector2 TargetPanDelta = Vector2.zero;
    /// <summary>
    /// Committed zoom in −1..1 plus the live offset from a pinch or right-drag.
    /// </summary>
    protected float TargetZoom;
    protected float TargetZoomDelta;
    /// <summary>
    /// Smoothed gust sway, taken from the aircraft's effettoRaffica values divided by 100.
    /// </summary>
    private float currentRafficaX;
    private float currentRafficaY;

    private float RotationVelocity = 5f;

    /// <summary>
    /// Set only through SetPanAngle; they scale MaxAngleX and MaxAngleY in the final rotation.
    /// </summary>
    private float AngleX;
    private float AngleY;
    public float MaxAngleY = 30f;
    public float MaxAngleX = 28f;

    public void SetPanAngle(Vector2 PanAngle)
    {
        AngleX = PanAngle.x;
        AngleY = PanAngle.y;
    }

    void Start()
    {
        // Scales drag sensitivity inversely with the smaller angle limit. With the defaults,
        // min(28, 30) = 28 gives 5 × 30/28 ≈ 5.36.
        this.RotationVelocity = 5f * (30f / Mathf.Min(MaxAngleX, MaxAngleY));
    }
    /// <summary>
    /// Draws the two rectangles as translucent red and yellow boxes. The y value is flipped because
    /// GUI coordinates start at the top left.
    /// </summary>
    void RemoveToDebug_OnGUI()
    {
        Texture2D texture2D = new Texture2D(1, 1);
        texture2D.SetPixel(0, 0, new Color(1f, 0f, 0f, 0.25f));
        texture2D.Apply();
        GUI.skin.box.normal.background = texture2D;
        GUI.Box(new Rect(rectBoundingBox.min.x, Screen.height - rectBoundingBox.yMax, rectBoundingBox.width, rectBoundingBox.height), GUIContent.none);
        texture2D.SetPixel(0, 0, new Color(1f, 1f, 0f, 0.25f));
        texture2D.Apply();
        GUI.Box(new Rect(rectBoundingBox1.min.x, Screen.height - rectBoundingBox1.yMax, rectBoundingBox1.width, rectBoundingBox1.height), GUIContent.none);
    }

    /// <summary>
    /// Drops every target, delta and gesture state, so the view goals return to centre.
    /// </summary>
    public void Reset()
    {
        TargetZoom = 0f;
        TargetZoomDelta = 0f;
        TargetPan = Vector2.zero;
        TargetPanDelta = Vector2.zero;
        this.dragging = false;
        this.mousedown = -1;
        this.initialDistance = 0f;
        this.fingerId1 = -1;
        this.fingerId2 = -1;
    }

    protected virtual void Update()
    {
        // Returning here also skips smoothing and rotation, so the view stays frozen while paused.
        if (Master.GameState != eGameState.PLAYING || Master.Paused) 
        {
            return;
        }
        if (InteractionEnabled)
        {
            if (!Master.InputKeyboard)
            {
                foreach (Touch touch in Input.touches)
                {
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            {
                                // The first touch inside a rectangle takes the pan slot; any later
                                // one takes the pinch slot and replaces an earlier second finger.
                                if (rectBoundingBox.Contains(touch.position) || rectBoundingBox1.Contains(touch.position))
                                {
                                    if (this.fingerId1 == -1)
                                    {
                                        // Positions are stored as screen fractions, so the
                                        // thresholds and deltas don't depend on resolution.
                                        firstTouchPosition = new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                                        this.fingerId1 = touch.fingerId;
                                    }
                                    else
                                    {
                                        secondTouchPosition = new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                                        this.fingerId2 = touch.fingerId;
                                    }
                                }
                                break;
                            }
                        case TouchPhase.Moved:
                            {
                                // A single finger pans by its offset from its start point; the
                                // sign is start minus current.
                                if (this.fingerId2 == -1)
                                {
                                    if (touch.fingerId == this.fingerId1)
                                    {
                                        Vector2 p = firstTouchPosition - new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                                        if (!this.dragging && p.magnitude > 0.05f)
                                        {
                                            this.dragging = true;
                                        }
                                        if (this.dragging)
                                        {
                                            // E.g. a drag of 0.1 screen width to the left gives
                                            // p.x = 0.1 and a delta of about 0.54 at the default
                                            // velocity.
                                            TargetPanDelta = p * RotationVelocity;
                                        }
                                    }
                                }
                                else
                                {
                                    // With two fingers down, moves only update the positions; the
                                    // pinch distance is worked out after the loop.
                                    this.dragging = true;
                                    if (touch.fingerId == this.fingerId1)
                                    {
                                        firstTouchPosition = new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                                    }
                                    else if (touch.fingerId == this.fingerId2)
                                    {
                                        secondTouchPosition = new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                                    }
                                }
                                break;
                            }
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            {
                                if (touch.fingerId == this.fingerId1)
                                {
                                    // A tap that never became a drag recentres both pan and zoom.
                                    if (!this.dragging)
                                    {
                                        TargetPan = Vector2.zero;
                                        TargetZoom = 0f;
                                    }
                                    else
                                    {
                                        // The drag is folded into the committed pan, clamped to
                                        // −1..1.
                                        TargetPan = new Vector2(Mathf.Clamp(TargetPan.x + TargetPanDelta.x, -1f, 1f), Mathf.Clamp(TargetPan.y + TargetPanDelta.y, -1f, 1f));
                                    }
                                    TargetPanDelta = Vector2.zero;
                                    this.dragging = false;
                                    this.fingerId1 = -1;
                                }
                                if (touch.fingerId == this.fingerId2)
                                {
                                    // Lifting the pinch finger commits the zoom and clears
                                    // initialDistance, so the next pinch measures a fresh
                                    // baseline.
                                    TargetZoom = Mathf.Clamp(TargetZoom + TargetZoomDelta, -1f, 1f);
                                    this.initialDistance = 0f;
                                    TargetZoomDelta = 0f;
                                    secondTouchPosition = Vector2.zero;
                                    this.fingerId2 = -1;
                                }
                                break;
                            }
                    }
                }
                if (this.fingerId2 > -1)
                {
                    if (this.initialDistance == 0f)
                    {
                        // The baseline is captured on the first frame with both fingers
                        // registered.
                        this.initialDistance = Vector2.Distance(firstTouchPosition, secondTouchPosition);
                    }
                    // Spreading the fingers makes the distance grow, so the delta goes negative;
                    // e.g. baseline 0.2, now 0.3, gives −0.1 × velocity.
                    TargetZoomDelta = (this.initialDistance - Vector2.Distance(firstTouchPosition, secondTouchPosition)) * RotationVelocity;
                }
            }
            else
            {
                // View axes pan continuously, scaled by frame time, with a higher vertical rate
                // (1.25) than horizontal (0.55).
                TargetPan = new Vector2(Mathf.Clamp(TargetPan.x - Input.GetAxis("ViewHorizontal") * Time.deltaTime * 0.55f, -1f, 1f), Mathf.Clamp(TargetPan.y + Input.GetAxis("ViewVertical") * Time.deltaTime * 1.25f, -1f, 1f));
                if (this.mousedown == -1)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        // A press outside both rectangles ends this frame's update early and
                        // starts no drag.
                        if (!rectBoundingBox.Contains(Input.mousePosition) && !rectBoundingBox1.Contains(Input.mousePosition))
                        {
                            return;
                        }
                        this.mousedown = 0;
                        firstTouchPosition = new Vector2(Mathf.Clamp(Input.mousePosition.x / Screen.width, -1f, 1f), Mathf.Clamp(Input.mousePosition.y / Screen.height, -1f, 1f));
                    }
                    if (Input.GetMouseButtonDown(1))
                    {
                        if (!rectBoundingBox.Contains(Input.mousePosition) && !rectBoundingBox1.Contains(Input.mousePosition))
                        {
                            return;
                        }
                        this.mousedown = 1;
                        firstTouchPosition = new Vector2(Mathf.Clamp(Input.mousePosition.x / Screen.width, -1f, 1f), Mathf.Clamp(Input.mousePosition.y / Screen.height, -1f, 1f));
                    }
                }
                else
                {
                    // Either button's release ends the gesture. A drag commits both pan and zoom;
                    // a click recentres.
                    if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
                    {
                        if (!this.dragging)
                        {
                            TargetPan = Vector2.zero;
                            TargetZoom = 0f;
                        }
                        else
                        {
                            TargetPan = new Vector2(Mathf.Clamp(TargetPan.x + TargetPanDelta.x, -1f, 1f), Mathf.Clamp(TargetPan.y + TargetPanDelta.y, -1f, 1f));
                            TargetZoom = Mathf.Clamp(TargetZoom + TargetZoomDelta, -1f, 1f);
                        }
                        TargetPanDelta = Vector2.zero;
                        TargetZoomDelta = 0f;
                        this.mousedown = -1;
                        this.dragging = false;
                        return;
                    }
                    Vector2 p = firstTouchPosition - new Vector2(Mathf.Clamp(Input.mousePosition.x / Screen.width, -1f, 1f), Mathf.Clamp(Input.mousePosition.y / Screen.height, -1f, 1f));
                    if (!this.dragging && p.magnitude > 0.05f)
                    {
                        this.dragging = true;
                    }
                    if (this.dragging)
                    {
                        if (this.mousedown == 0)
                        {
                            TargetPanDelta = p * RotationVelocity;
                        }
                        if (this.mousedown == 1)
                        {
                            // Right-drag zooms only by horizontal movement.
                            TargetZoomDelta = p.x * RotationVelocity;
                        }
                    }
                }
            }
        }

		// Target plus delta is clamped and then approached at rate 5 per second, which gives the
		// smoothing.
		InputManager.ActiveInputManager.PanAngle = Vector2.Lerp(InputManager.ActiveInputManager.PanAngle, new Vector2(Mathf.Clamp(TargetPan.x + TargetPanDelta.x, -1f, 1f), Mathf.Clamp(TargetPan.y + TargetPanDelta.y, -1f, 1f)), Time.deltaTime * 5f);
        InputManager.ActiveInputManager.Zoom = Mathf.Lerp(InputManager.ActiveInputManager.Zoom, Mathf.Clamp(TargetZoom + TargetZoomDelta, -1f, 1f), Time.deltaTime * 5f);

        // The lerp rate rises with wind: 0.5 × (1 + random 0..WindForce/15), so WindForce 30 gives
        // a rate of 0.5 to 1.5.
        currentRafficaX = Mathf.Lerp(currentRafficaX, Level.ActiveLevel.ActiveAircraft.effettoRafficaX / 100, Time.deltaTime * 0.5f * (1 + UnityEngine.Random.Range(0f, Level.ActiveLevel.WindForce / 30f * 2f)));
        currentRafficaY = Mathf.Lerp(currentRafficaY, Level.ActiveLevel.ActiveAircraft.effettoRafficaY / 100, Time.deltaTime * 0.5f * (1 + UnityEngine.Random.Range(0f, Level.ActiveLevel.WindForce / 30f * 2f)));
        
        // Pitch follows AngleY and the vertical sway, and yaw follows the negated AngleX and
        // horizontal sway. One unit of sway is 30 degrees. LerpAngle handles the wrap at 0/360.
        this.transform.localEulerAngles = new Vector3(
            Mathf.LerpAngle(this.transform.localEulerAngles.x, AngleY * MaxAngleY + currentRafficaY * 30f, Time.deltaTime * 5f), 
            Mathf.LerpAngle(this.transform.localEulerAngles.y, -AngleX * MaxAngleX - currentRafficaX * 30f, Time.deltaTime * 5f),
            0f);

        // The cockpit camera copies this rotation, so both views stay aligned.
        Level.ActiveLevel.CockpitCamera.transform.localEulerAngles = this.transform.localEulerAngles;
    }
}
