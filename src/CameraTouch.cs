/*
 * Turns touch, mouse or view-axis input into pan and zoom targets in -1..1, and eases
 * InputManager.ActiveInputManager.PanAngle and Zoom toward them every frame. A committed value
 * (TargetPan, TargetZoom) and an in-progress drag delta are summed and clamped. On release, the
 * delta is folded into the committed value, while a tap without dragging resets both to zero. One
 * finger pans and a second finger pinches to zoom. With keyboard input, the left mouse drag pans,
 * the right drag zooms and the view axes nudge pan. ForcePanAndZoom overrides all input with fixed
 * targets.
 */
using UnityEngine;

public class CameraTouch : MonoBehaviour
{
    [HideInInspector]
    public static CameraTouch instance;

    /// <summary>
    /// -1 means no mouse drag; 0 and 1 record which button started it.
    /// </summary>
    protected int mousedown = -1;
    protected bool dragging;

    [HideInInspector]
    public Rect rectBoundingBox = new Rect(0, 0, 2f, 2f);

    /// <summary>
    /// A value of -1 marks a free slot; finger 1 pans and finger 2 drives the pinch.
    /// </summary>
    protected int fingerId1 = -1;
    protected int fingerId2 = -1;
    /// <summary>
    /// Positions are divided by screen size, so they lie in 0..1 on screen; for example x 540 on a
    /// 1080-wide screen is 0.5.
    /// </summary>
    protected Vector2 firstTouchPosition = Vector2.zero;
    protected Vector2 secondTouchPosition = Vector2.zero;

    /// <summary>
    /// Pinch baseline distance; 0 means it has not been taken yet.
    /// </summary>
    protected float initialDistance;

    protected Vector2 TargetPan = Vector2.zero;
    protected Vector2 TargetPanDelta = Vector2.zero;
    protected float TargetZoom;
    protected float TargetZoomDelta;

    [HideInInspector]
    public bool ForcePanAndZoom = true;
    [HideInInspector]
    public Vector2 ForcedPanAngle = new Vector2(20, 20);
    [HideInInspector]
    public float ForcedZoom = 2f;
    [HideInInspector]
    public bool InteractionEnabled = true;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
    }

    private void Remove_OnGUI()
    {
        GUI.TextArea(new Rect(0, 0, 300, 100), "vx:" + Input.GetAxis("ViewHorizontal") + "\nvy:" + Input.GetAxis("ViewVertical"));
    }

    /// <summary>
    /// Clears targets and gesture state only; the InputManager values then ease toward zero on
    /// following frames unless forcing is on.
    /// </summary>
    public void Reset()
    {
        TargetZoom = 0f;
        TargetZoomDelta = 0f;

        TargetPan = Vector2.zero;
        TargetPanDelta = Vector2.zero;

        dragging = false;
        mousedown = -1;
        initialDistance = 0f;
        fingerId1 = -1;
        fingerId2 = -1;
    }

    protected virtual void Update()
    {
        #region Force Pan and Zoom
        // Forced mode eases straight to ForcedPanAngle and ForcedZoom, which are not clamped to
        // -1..1, and returns before any input is read.
        if (ForcePanAndZoom)
        {
            InputManager.ActiveInputManager.PanAngle = Vector2.Lerp(InputManager.ActiveInputManager.PanAngle, ForcedPanAngle, Time.deltaTime * 5f);
            InputManager.ActiveInputManager.Zoom = Mathf.Lerp(InputManager.ActiveInputManager.Zoom, ForcedZoom, Time.deltaTime * 5f);

            return;
        }
        #endregion

        #region User Interaction
        if (InteractionEnabled)
        {
            if (!Master.InputKeyboard)
            {
                foreach (Touch touch in Input.touches)
                {
                    // A new touch takes finger 1 if free, otherwise finger 2, so a third touch
                    // replaces finger 2.
                    if (touch.phase == TouchPhase.Began)
                    {
                        Rect touchRect = rectBoundingBox;

                        if (touchRect.Contains(touch.position))
                        {
                            #region Start Drag
                            if (fingerId1 == -1)
                            {
                                firstTouchPosition = new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                                fingerId1 = touch.fingerId;
                            }
                            else
                            {
                                secondTouchPosition = new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                                fingerId2 = touch.fingerId;
                            }
                            #endregion
                        }
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        if (fingerId2 == -1)
                        {
                            if (touch.fingerId == fingerId1)
                            {
                                // The delta is start minus current, so dragging right gives
                                // negative x. A drag starts once the move exceeds 0.05 of the
                                // screen. The ×5 means a 20% drag reaches a full pan of 1.
                                Vector2 resDelta = firstTouchPosition - new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                                if (!dragging && resDelta.magnitude > 0.05f)
                                {
                                    dragging = true;
                                }

                                if (dragging)
                                {
                                    TargetPanDelta = resDelta * 5f;
                                }
                            }
                        }
                        else
                        {
                            // With two fingers down, only positions are tracked here; zoom is
                            // computed after the loop.
                            dragging = true;

                            if (touch.fingerId == fingerId1)
                                firstTouchPosition = new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                            else if (touch.fingerId == fingerId2)
                                secondTouchPosition = new Vector2(Mathf.Clamp(touch.position.x / Screen.width, -1f, 1f), Mathf.Clamp(touch.position.y / Screen.height, -1f, 1f));
                        }

                    }
                    else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        #region Stop Drag
                        // Releasing finger 1 commits the pan if it dragged; a plain tap resets
                        // both pan and zoom.
                        if (touch.fingerId == fingerId1)
                        {
                            if (!dragging)
                            {
                                TargetPan = Vector2.zero;
                                TargetZoom = 0;
                            }
                            else
                            {
                                TargetPan = new Vector2(Mathf.Clamp(TargetPan.x + TargetPanDelta.x, -1f, 1f), Mathf.Clamp(TargetPan.y + TargetPanDelta.y, -1f, 1f));
                            }

                            TargetPanDelta = Vector2.zero;

                            dragging = false;
                            fingerId1 = -1;
                        }

                        // Releasing finger 2 commits the zoom and clears the baseline, so the next
                        // pinch measures afresh.
                        if (touch.fingerId == fingerId2)
                        {
                            TargetZoom = Mathf.Clamp(TargetZoom + TargetZoomDelta, -1f, 1f);
                            initialDistance = 0f;
                            TargetZoomDelta = 0f;
                            secondTouchPosition = Vector2.zero;
                            fingerId2 = -1;
                        }

                        #endregion
                    }
                }

                #region Distanza dita
                // Zoom delta is (baseline − current distance) × 5. Spreading fingers from 0.2 to
                // 0.4 gives −1, and pinching in gives positive values.
                if (fingerId2 > -1)
                {
                    if (initialDistance == 0f)
                    {
                        initialDistance = Vector2.Distance(firstTouchPosition, secondTouchPosition);
                    }

                    TargetZoomDelta = (initialDistance - Vector2.Distance(firstTouchPosition, secondTouchPosition)) * 5f;
                }
                #endregion
            }
            else
            {
                // View axes nudge pan directly, by 0.25 per second horizontally and 0.75 per
                // second vertically at full deflection.
                TargetPan = new Vector2(Mathf.Clamp(TargetPan.x + Input.GetAxis("ViewHorizontal") * Time.deltaTime * 0.25f, -1f, 1f), Mathf.Clamp(TargetPan.y + Input.GetAxis("ViewVertical") * Time.deltaTime * 0.75f, -1f, 1f));
                if (Input.GetButton("KeyResetView"))
                {
                    TargetPan = Vector2.zero;
                    TargetZoom = 0;
                }
                if (mousedown == -1)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        // A click outside the rect returns early, which also skips the final
                        // easing for this frame.
                        if (!rectBoundingBox.Contains(Input.mousePosition))
                            return;

                        mousedown = 0;
                        firstTouchPosition = new Vector2(Mathf.Clamp(Input.mousePosition.x / Screen.width, -1f, 1f), Mathf.Clamp(Input.mousePosition.y / Screen.height, -1f, 1f));
                    }
                    // Checked after the left button, so pressing both in the same frame leaves
                    // mousedown at 1 (zoom).
                    if (Input.GetMouseButtonDown(1))
                    {
                        if (!rectBoundingBox.Contains(Input.mousePosition))
                            return;

                        mousedown = 1;
                        firstTouchPosition = new Vector2(Mathf.Clamp(Input.mousePosition.x / Screen.width, -1f, 1f), Mathf.Clamp(Input.mousePosition.y / Screen.height, -1f, 1f));
                    }
                }
                else
                {
                    // Either button's release ends the drag, folding both pan and zoom deltas into
                    // the committed values.
                    if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
                    {
                        if (!dragging)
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

                        mousedown = -1;
                        dragging = false;
                        return;
                    }

                    // Same 0.05 threshold and ×5 scale as touch; left drag sets pan, and right
                    // drag uses only the horizontal component for zoom.
                    Vector2 resDelta = firstTouchPosition - new Vector2(Mathf.Clamp(Input.mousePosition.x / Screen.width, -1f, 1f), Mathf.Clamp(Input.mousePosition.y / Screen.height, -1f, 1f));
                    if (!dragging && resDelta.magnitude > 0.05f)
                    {
                        dragging = true;
                    }

                    if (dragging)
                    {
                        if (mousedown == 0)
                        {
                            TargetPanDelta = resDelta * 5f;
                        }

                        if (mousedown == 1)
                        {
                            TargetZoomDelta = resDelta.x * 5f; ;
                        }
                    }
                }
            }
        }
        #endregion

        // The committed and in-progress values are summed, clamped and eased at 5 × deltaTime,
        // about 8% of the gap per frame at 60 fps.
        InputManager.ActiveInputManager.PanAngle = Vector2.Lerp(InputManager.ActiveInputManager.PanAngle, new Vector2(Mathf.Clamp(TargetPan.x + TargetPanDelta.x, -1f, 1f), Mathf.Clamp(TargetPan.y + TargetPanDelta.y, -1f, 1f)), Time.deltaTime * 5f);
        InputManager.ActiveInputManager.Zoom = Mathf.Lerp(InputManager.ActiveInputManager.Zoom, Mathf.Clamp(TargetZoom + TargetZoomDelta, -1f, 1f), Time.deltaTime * 5f);

    }
}
