/*
 * Positions, scales and fades one on-screen control. Awake sizes the object from its bound widget
 * and a phone or tablet height, places it against a screen side or against other controls through
 * getTargetPos, then sets the starting show state; Update runs ManageShowState every frame. The
 * show state machine fades alpha between alphaOffAmount and 1 on press and release, holds it for
 * sustainTime after release, keeps it at 1 under ForceShow, or pulses a child named by an evidence
 * verb until StopEvidence. Subclasses supply setAlpha and may replace the bound widget, the size
 * and the evidence display.
 */
using System;
using UnityEngine;

/// <summary>
/// Awake and Update also run in the editor, so layout and alpha are applied there as well as in
/// play mode.
/// </summary>
[ExecuteInEditMode]
public class SingleControlManager : UIWidgetContainer {
    /// <summary>
    /// Dynamics fades toward currentAlphaTarget, Sustain keeps fading toward the pressed target
    /// until sustainEndTime, Solid holds full alpha while ForceShow is set, and Evidence drives the
    /// pulsing highlight instead of alpha.
    /// </summary>
    private enum ShowState {
        Dynamics,
        Evidence,
        Solid,
        Sustain
    }

    /// <summary>
    /// Anchor used by getTargetPos: the first nine values pick a point on the screen or on
    /// relativeTo's bounds; the two Between values need both relativeTo and relativeFrom and place
    /// the control midway between them.
    /// </summary>
    public enum Side {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
        BetweenOrizontal,
        BetweenVertical
    }

    public Side side;
    /// <summary>
    /// When set, the control is anchored to this control's computed bounds instead of the screen.
    /// </summary>
    public SingleControlManager relativeTo;
    /// <summary>
    /// Only used together with a Between side, as the second control of the midpoint.
    /// </summary>
    public SingleControlManager relativeFrom;
    /// <summary>
    /// When set, the scale ratio is taken from this control instead of the phone or tablet height,
    /// so both share one scale.
    /// </summary>
    public SingleControlManager ProportionalHeight;
    public bool RealTimeRefreshPositionOnEditor = false;
    /// <summary>
    /// Set true at the end of Awake, after layout and the show state are applied.
    /// </summary>
    [HideInInspector]
    public bool Inizialized = false;

    /// <summary>
    /// When false, SetupPositionAndScale returns at once and the transform keeps its hand-placed
    /// values.
    /// </summary>
    public bool manageSizeAndPos = true;
    /// <summary>
    /// Extra offset added after anchoring, in the control's unscaled units; getTargetPos multiplies
    /// it by the scale ratio.
    /// </summary>
    public Vector2 phonePosition = Vector2.zero;
    public Vector2 tabletPosition = Vector2.zero;
    /// <summary>
    /// Control height as a fraction of NGUI_CAMERA_HEIGHT, so 0.3 gives 230.4 layout units.
    /// </summary>
    public float phoneHeight = 0.3f;
    public float tabletHeight = 0.5f;

    /// <summary>
    /// Vertical extent of the layout space: top and bottom anchors sit at plus and minus 384, and
    /// the width is the safe area's aspect ratio times this value.
    /// </summary>
    private static float NGUI_CAMERA_HEIGHT = 768f;
    public bool ForceShow = false;
    private ShowState showState = ShowState.Dynamics;
    /// <summary>
    /// Alpha while idle; getVisibilityRatio maps it to 0 and full alpha to 1.
    /// </summary>
    public float alphaOffAmount = 0.3f;
    /// <summary>
    /// Time constants that scale the per-frame lerp step in ManageShowState rather than fixing an
    /// exact fade duration.
    /// </summary>
    public float timeForAlphaIn = 0.1f;
    public float timeForAlphaOut = 0.4f;
    public float sustainTime = 0.5f;
    private float sustainEndTime = 0;
    private float timeOfLastAlphaStateChange = 0;

    //evidence
    public float timeDurationOfEvidence = 2f;
    /// <summary>
    /// When true the pulse lasts until StopEvidence is called; otherwise ManageShowState stops it
    /// after timeDurationOfEvidence seconds.
    /// </summary>
    public bool evidenceNeverEnd = true;
    protected float timeOfLastEvidenceStart = 0;
    /// <summary>
    /// Lowest pulse value; the pulse climbs from here toward 1 once every timeForPulseOnEvidence
    /// seconds.
    /// </summary>
    public float minPulseValueOnEvidence = 0.25f;
    public float timeForPulseOnEvidence = 0.25f;

    private float currentAlphaTarget;
    private float currentAlpha;
    protected bool isCurrentlyPressed;

    /// <summary>
    /// Name of the child transform used as the highlight; a name starting with "click" selects the
    /// finger-sprite simulation in setEvidence.
    /// </summary>
    protected string evidenceVerb;
    protected UIWidget evidenceWidgetTarget;
    private UISprite clickEvidenceSpriteTarget;
    private bool isClickEvidence = false;
    protected string fingerUpSpriteName = "finger";
    protected string fingerdownSpriteName = "finger";

    /// <summary>
    /// Applied through ControlsDisabled in SetupShowState.
    /// </summary>
    public bool startDisabled;
    private bool _controlsDisabled;

    /// <summary>
    /// Advances the show state once per frame on unscaled time, so fades and pulses keep running
    /// when Time.timeScale is zero.
    /// </summary>
    protected void ManageShowState()
    {
        if (ForceShow && showState == ShowState.Solid)
            return;

        // ForceShow just turned on: jump straight to full alpha instead of fading.
        if (ForceShow && showState == ShowState.Dynamics)
        {
            currentAlpha = currentAlphaTarget = 1.0f;
            setAlpha(currentAlpha);
            showState = ShowState.Solid;
        }

        // ForceShow just turned off: fade back toward the idle alpha.
        if (!ForceShow && showState == ShowState.Solid)
        {
            currentAlphaTarget = alphaOffAmount;
            showState = ShowState.Dynamics;
        }

        if (showState == ShowState.Evidence)
        {
            float tempoEvidenza = Time.unscaledTime - timeOfLastEvidenceStart;
            // Example with timeForPulseOnEvidence 0.25 and minPulseValueOnEvidence 0.25: 0.125 s
            // into a cycle the phase is 0.5, sin(π/4) ≈ 0.707, and the value is 0.707 × 0.75 +
            // 0.25 ≈ 0.78; each cycle rises from 0.25 toward 1 and then drops back.
            float tempoNormalizzatoRispettoPulsazione = (tempoEvidenza % timeForPulseOnEvidence) / timeForPulseOnEvidence;
            setEvidence((Mathf.Abs(Mathf.Sin(tempoNormalizzatoRispettoPulsazione * Mathf.PI / 2))) * (1 - minPulseValueOnEvidence) + minPulseValueOnEvidence, evidenceVerb);
            if (!evidenceNeverEnd && tempoEvidenza > timeDurationOfEvidence)
            {
                StopEvidence();
            }
        }
        else
        {

            if (showState == ShowState.Sustain)
            {
                // The sustain hold has expired, so start fading to the idle alpha.
                if (Time.unscaledTime > sustainEndTime)
                {
                    showState = ShowState.Dynamics;
                    currentAlphaTarget = alphaOffAmount;
                }
            }

            if (currentAlpha != currentAlphaTarget)
            {
                // Each frame closes a fraction deltaTime / time constant of the remaining gap; at
                // 60 fps with timeForAlphaOut 0.4 that is about 4% per frame, and fading in uses
                // timeForAlphaIn.
                currentAlpha = Mathf.Lerp(currentAlpha, currentAlphaTarget, Time.unscaledDeltaTime / ((currentAlpha < currentAlphaTarget) ? timeForAlphaIn : timeForAlphaOut));
                // Snap once within 0.01, otherwise the lerp would only approach the target and
                // setAlpha would be called every frame.
                if (Mathf.Abs(currentAlpha - currentAlphaTarget) < 0.01f)
                {
                    currentAlpha = currentAlphaTarget;
                }

                setAlpha(currentAlpha);
            }
        }
    }

    /// <summary>
    /// Treats enabling as a release, which clears isCurrentlyPressed and, in Dynamics or Sustain,
    /// starts a new sustain period.
    /// </summary>
    protected virtual void OnEnable()
    {
        OnPress(false);
    }

    /// <summary>
    /// Stores the press for StopEvidence in every state, but changes state only from Dynamics or
    /// Sustain: a press targets full alpha, and a release starts a sustainTime hold before the
    /// fade.
    /// </summary>
    public virtual void OnPress(bool isPressed)
    {
        isCurrentlyPressed = isPressed;

        if ((showState==ShowState.Dynamics || showState==ShowState.Sustain)){
        if (!isPressed)
        {
            showState = ShowState.Sustain;
            sustainEndTime = Time.unscaledTime + sustainTime;
        }
        else
        {
            showState = ShowState.Dynamics;
            currentAlphaTarget = 1.0f;
        }
        }
    }

    /// <summary>
    /// Starts the pulsing highlight for verb. Repeating the active verb keeps the current pulse
    /// phase; a different verb first hides the old highlight through StopEvidence.
    /// </summary>
    public void Evidence(string verb)
    {
        if ((showState == ShowState.Evidence) && evidenceVerb.Equals(verb))
        {
            return;
        }
        if (showState == ShowState.Evidence)
        {
            StopEvidence();
        }

        evidenceVerb = verb;
        showState = ShowState.Evidence;
        timeOfLastEvidenceStart = Time.unscaledTime;
        showEvidenceVerb(evidenceVerb);
        // Applies value 0 right away, before the next ManageShowState frame sets the pulse value.
        setEvidence(0, evidenceVerb);
    }

    /// <summary>
    /// Looks up and activates the child named verb; verbs starting with "click" also fetch its
    /// UISprite for the finger animation. A missing child makes the lookup throw inside the try,
    /// and the error is logged.
    /// </summary>
    virtual protected void showEvidenceVerb(string verb)
    {
        try
        {
            evidenceWidgetTarget = transform.Find(verb).GetComponent<UIWidget>();
            isClickEvidence = verb.StartsWith("click");

            if (isClickEvidence)
            {
                clickEvidenceSpriteTarget = transform.Find(verb).GetComponent<UISprite>();
            }

            evidenceWidgetTarget.gameObject.SetActive(true);
        }
        catch
        {
            Debug.LogError(gameObject.name + " ha un problema con l'evidenza '" + verb + "', non è stato trovato l'oggetto corrispondente al verbo");
        }
    }

    /// <summary>
    /// For click verbs the pulse value acts as a timeline: at or below 0.3 the finger is hidden,
    /// from there to 0.6 it shows the up sprite, and from 0.6 on the down sprite. Other verbs use
    /// the value as the widget's alpha.
    /// </summary>
    virtual public void setEvidence(float evidence, string verb)
    {

        if (isClickEvidence)
        {
            evidenceWidgetTarget.gameObject.SetActive(evidence > 0.3f);
            setSpriteForClickSimulation(clickEvidenceSpriteTarget, evidence < 0.6f);
        }
        else
        {
            evidenceWidgetTarget.alpha = evidence;
        }

    }
    /// <summary>
    /// The up sprite is 192 units square and the down sprite 128, so the finger appears to press;
    /// the size is written only when the width differs.
    /// </summary>
    protected void setSpriteForClickSimulation(UISprite sprite, bool isUp)
    {
        int size = isUp ? 192 : 128;
        sprite.spriteName = isUp ? fingerUpSpriteName : fingerdownSpriteName;
        if (sprite.width != size)
        {
            sprite.width = sprite.height = size;
        }
    }

    virtual protected void hideEvidenceVerb(string verb)
    {
        evidenceWidgetTarget.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends the highlight. Under ForceShow it returns to Solid at full alpha; otherwise to
    /// Dynamics, fading toward full alpha if the control is still pressed and toward the idle alpha
    /// if not.
    /// </summary>
    public void StopEvidence()
    {

        if (showState != ShowState.Evidence)
        {
            return;
        }
        hideEvidenceVerb(evidenceVerb);
        if (ForceShow)
        {
            currentAlpha = currentAlphaTarget = 1;
            setAlpha(1);
            showState = ShowState.Solid;
        }
        else
        {
            showState = ShowState.Dynamics;
            // Starting at 0.99 makes currentAlpha differ from either target, so the next frame
            // runs the lerp and calls setAlpha, repainting over the evidence look.
            currentAlpha = 0.99f;
            currentAlphaTarget = isCurrentlyPressed ? 1 : alphaOffAmount;
        }
    }

    /// <summary>
    /// Maps the idle alpha to 0 and full alpha to 1; with alphaOffAmount 0.3, an alpha of 0.65
    /// gives 0.5. An alphaOffAmount of 1 makes the divisor zero.
    /// </summary>
    protected float getVisibilityRatio()
    {
        return (currentAlpha - alphaOffAmount) / (1 - alphaOffAmount);
    }

    /// <summary>
    /// The widget whose size and pivot define the control's bounds: a child named Background if
    /// present, else the first UIWidget that GetComponentInChildren finds, which may be on this
    /// object itself.
    /// </summary>
    virtual public UIWidget getBoundWidget()
    {
        Transform t = transform.Find("Background");
        if(t!=null) return t.GetComponent<UIWidget>();
        return  GetComponentInChildren<UIWidget>();
    }

    /// <summary>
    /// Setting it also switches the collider through setIsControlEnabled, passing the inverse
    /// value.
    /// </summary>
    public bool ControlsDisabled
    {
        get
        {
            return _controlsDisabled;
        }
        set
        {
            _controlsDisabled = value;
            setIsControlEnabled(!value);
        }
    }
    /// <summary>
    /// Switches the collider so the control stops or resumes receiving input; without a collider
    /// nothing changes.
    /// </summary>
    virtual public void setIsControlEnabled(bool enabled)
    {
        if (GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = enabled;
        }
    }

    /// <summary>
    /// Empty here; subclasses apply the alpha to their widgets.
    /// </summary>
    virtual public void setAlpha(float alpha){}


    /// <summary>
    /// Target size multiplied by the scale ratio once more; SingleControlManager_Hider uses it as
    /// its slide distance.
    /// </summary>
    public Vector2 getSizeForLocalcoordinate()
    {
        return getTargetSize() * getScaleRatio();
    }

    /// <summary>
    /// Size in layout units: the height is phoneHeight or tabletHeight times 768, and the width
    /// keeps the bound widget's aspect ratio. Example: phoneHeight 0.3 and a 100 × 50 widget give a
    /// height of 230.4 and a width of 460.8. With ProportionalHeight, the widget size is scaled by
    /// that control's ratio instead.
    /// </summary>
    virtual public Vector2 getTargetSize()
    {
        if (ProportionalHeight != null)
        {
            return (getBoundWidget().localSize * ProportionalHeight.getScaleRatio());
        }
        float h = phoneHeight;
        if (Master.IsTablet)
        {
            h = tabletHeight;
        }
        h = h * NGUI_CAMERA_HEIGHT;
        UIWidget w = getBoundWidget();
        Vector2 span = w.localSize;
        float p = span.x * (h / span.y);
        return new Vector2(p, h);
    }

    /// <summary>
    /// Ratio of the target height to the widget's own height; 230.4 over 50 gives 4.608. With
    /// ProportionalHeight it returns that control's ratio, following the chain.
    /// </summary>
    public float getScaleRatio()
    {
        if (ProportionalHeight != null)
        {
            return ProportionalHeight.getScaleRatio();
        }
        Vector2 span = getBoundWidget().localSize;
        Vector2 s = getTargetSize();
        float ratio = s.y / span.y;
        return ratio;
    }


    /// <summary>
    /// Computes the anchor point in layout units, from the screen when relativeTo is null, from
    /// relativeTo's edges when only it is set, or midway between the two references for Between
    /// sides, then adds the device offset. Referenced controls are asked for their own positions
    /// recursively, so the references must not form a cycle.
    /// </summary>
    public Vector3 getTargetPos()
    { 
        Vector3 target = Vector3.zero;

        Vector2 safeArea = StaticConf.SafeAreaConf.GetSafeSize();
        // Layout width: a 16:9 safe area gives 768 × 16 / 9 ≈ 1365.3, so left and right anchors
        // sit at about ±682.7.
        float customRatio = (safeArea.x/ safeArea.y) * NGUI_CAMERA_HEIGHT;

        if (relativeTo == null)
        {

            // Screen anchors use ±384 vertically and ±customRatio/2 horizontally. The Between
            // sides log an error and leave the target at zero.
            if (side == Side.Bottom)
            {
                target = new Vector3(0, -NGUI_CAMERA_HEIGHT / 2, 0);
            }
            if (side == Side.BottomLeft)
            {
                target = new Vector3(-customRatio / 2, -NGUI_CAMERA_HEIGHT / 2, 0);
            }
            if (side == Side.BottomRight)
            {
                target = new Vector3(customRatio / 2, -NGUI_CAMERA_HEIGHT / 2, 0);
            }
            if (side == Side.Top)
            {
                target = new Vector3(0, NGUI_CAMERA_HEIGHT / 2, 0);
            }
            if (side == Side.TopLeft)
            {
                target = new Vector3(-customRatio / 2, NGUI_CAMERA_HEIGHT / 2, 0);
            }
            if (side == Side.TopRight)
            {
                target = new Vector3(customRatio / 2, NGUI_CAMERA_HEIGHT / 2, 0);
            }
            if (side == Side.Left)
            {
                target = new Vector3(-customRatio / 2, 0, 0);
            }
            if (side == Side.Right)
            {
                target = new Vector3(customRatio / 2, 0, 0);
            }
            if (side == Side.Center)
            {
                target = new Vector3(0, 0, 0);
            }
            if (side == Side.BetweenOrizontal)
            {
                Debug.LogError("Between need RelativeFrom");
            }
            if (side == Side.BetweenVertical)
            {
                Debug.LogError("Between need RelativeFrom");
            }


        }
        else if (relativeFrom == null)
        {

            Vector2 boundSize = relativeTo.getTargetSize() / 2;
            Vector3 targetPosition = relativeTo.getTargetPos();

            // Moves the reference position from its widget's pivot point to its center, so the
            // side offsets below measure from the middle; a Center pivot needs no shift.
            UIWidget pivotW = relativeTo.getBoundWidget();
            if (pivotW.pivot == UIWidget.Pivot.Bottom)
            {
                targetPosition = targetPosition + new Vector3(0, boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.BottomLeft)
            {
                targetPosition = targetPosition + new Vector3(boundSize.x, boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.BottomRight)
            {
                targetPosition = targetPosition + new Vector3(-boundSize.x, boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.Top)
            {
                targetPosition = targetPosition + new Vector3(0, -boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.TopLeft)
            {
                targetPosition = targetPosition + new Vector3(boundSize.x, -boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.TopRight)
            {
                targetPosition = targetPosition + new Vector3(-boundSize.x, -boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.Left)
            {
                targetPosition = targetPosition + new Vector3(boundSize.x, 0, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.Right)
            {
                targetPosition = targetPosition + new Vector3(-boundSize.x, 0, 0);
            }



            // Puts this control's anchor on the chosen edge or corner of the reference's bounds.
            if (side == Side.Bottom)
            {
                target = targetPosition + new Vector3(0, -boundSize.y, 0);
            }
            if (side == Side.BottomLeft)
            {
                target = targetPosition + new Vector3(-boundSize.x, -boundSize.y, 0);
            }
            if (side == Side.BottomRight)
            {
                target = targetPosition + new Vector3(boundSize.x, -boundSize.y, 0);
            }
            if (side == Side.Top)
            {
                target = targetPosition + new Vector3(0, boundSize.y, 0);
            }
            if (side == Side.TopLeft)
            {
                target = targetPosition + new Vector3(-boundSize.x, boundSize.y, 0);
            }
            if (side == Side.TopRight)
            {
                target = targetPosition + new Vector3(boundSize.x, boundSize.y, 0);
            }
            if (side == Side.Left)
            {
                target = targetPosition + new Vector3(-boundSize.x, 0, 0);
            }
            if (side == Side.Right)
            {
                target = targetPosition + new Vector3(boundSize.x, 0, 0);
            }
            if (side == Side.Center)
            {
                target = targetPosition + new Vector3(0, 0, 0);
            }
            if (side == Side.BetweenOrizontal)
            {
                Debug.LogError("Between need RelativeFrom");
            }
            if (side == Side.BetweenVertical)
            {
                Debug.LogError("Between need RelativeFrom");
            }

        }
        else
        {

            // Both references are shifted to their centers the same way before the midpoint is
            // taken.
            Vector2 boundSize = relativeTo.getTargetSize() / 2;
            Vector3 targetPosition = relativeTo.getTargetPos();
            Vector2 boundSizeF = relativeFrom.getTargetSize() / 2;
            Vector3 targetPositionF = relativeFrom.getTargetPos();

            UIWidget pivotW = relativeTo.getBoundWidget();
            UIWidget pivotF = relativeFrom.getBoundWidget();

            if (pivotW.pivot == UIWidget.Pivot.Bottom)
            {
                targetPosition = targetPosition + new Vector3(0, boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.BottomLeft)
            {
                targetPosition = targetPosition + new Vector3(boundSize.x, boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.BottomRight)
            {
                targetPosition = targetPosition + new Vector3(-boundSize.x, boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.Top)
            {
                targetPosition = targetPosition + new Vector3(0, -boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.TopLeft)
            {
                targetPosition = targetPosition + new Vector3(boundSize.x, -boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.TopRight)
            {
                targetPosition = targetPosition + new Vector3(-boundSize.x, -boundSize.y, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.Left)
            {
                targetPosition = targetPosition + new Vector3(boundSize.x, 0, 0);
            }
            if (pivotW.pivot == UIWidget.Pivot.Right)
            {
                targetPosition = targetPosition + new Vector3(-boundSize.x, 0, 0);
            }

            if (pivotF.pivot == UIWidget.Pivot.Bottom)
            {
                targetPositionF = targetPositionF + new Vector3(0, boundSizeF.y, 0);
            }
            if (pivotF.pivot == UIWidget.Pivot.BottomLeft)
            {
                targetPositionF = targetPositionF + new Vector3(boundSizeF.x, boundSizeF.y, 0);
            }
            if (pivotF.pivot == UIWidget.Pivot.BottomRight)
            {
                targetPositionF = targetPositionF + new Vector3(-boundSizeF.x, boundSizeF.y, 0);
            }
            if (pivotF.pivot == UIWidget.Pivot.Top)
            {
                targetPositionF = targetPositionF + new Vector3(0, -boundSizeF.y, 0);
            }
            if (pivotF.pivot == UIWidget.Pivot.TopLeft)
            {
                targetPositionF = targetPositionF + new Vector3(boundSizeF.x, -boundSizeF.y, 0);
            }
            if (pivotF.pivot == UIWidget.Pivot.TopRight)
            {
                targetPositionF = targetPositionF + new Vector3(-boundSizeF.x, -boundSizeF.y, 0);
            }
            if (pivotF.pivot == UIWidget.Pivot.Left)
            {
                targetPositionF = targetPositionF + new Vector3(boundSizeF.x, 0, 0);
            }
            if (pivotF.pivot == UIWidget.Pivot.Right)
            {
                targetPositionF = targetPositionF + new Vector3(-boundSizeF.x, 0, 0);
            }

            // Midpoint of relativeTo's right edge and relativeFrom's left edge: centers at x 0 and
            // 200 with half-widths 50 and 30 give edges at 50 and 170, so the target x is 110.
            if (side == Side.BetweenOrizontal)
            {
                Vector3 t1 = targetPosition + new Vector3(boundSize.x, 0, 0);
                Vector3 t2 = targetPositionF + new Vector3(-boundSizeF.x, 0, 0);
                target = (t1 + t2) / 2;
            }
            else if (side == Side.BetweenVertical)
            {
                // Midpoint of relativeTo's bottom edge and relativeFrom's top edge.
                Vector3 t1 = targetPosition + new Vector3(0, -boundSize.y, 0);
                Vector3 t2 = targetPositionF + new Vector3(0, boundSizeF.y, 0);
                target = (t1 + t2) / 2;
            }
            else
            {
                Debug.LogError("RelativeFrom can be used only for BetweenOrizontal/BetweenVertical");
            }
        }

        // Scaling the offset keeps it proportional to the control's size on both device types.
        float swst = getScaleRatio();
        Vector2 extraP = (Master.IsTablet) ? tabletPosition : phonePosition;

        return target + new Vector3(extraP.x * swst, extraP.y * swst, 0);
    }

    /// <summary>
    /// Scales the transform uniformly and moves the root so that the bound widget, not the root,
    /// lands on the target point; the widget's local offset is multiplied by the same ratio because
    /// it scales with the root.
    /// </summary>
    public virtual void SetupPositionAndScale()
    {
        if (!manageSizeAndPos)
            return;
        float temp = getScaleRatio();
        transform.localScale = new Vector3(temp, temp, 1);
        transform.localPosition = getTargetPos() - getBoundWidget().transform.localPosition * getScaleRatio();
    }

    /// <summary>
    /// Sets the starting alpha with no fade, 1 under ForceShow and the idle alpha otherwise, then
    /// applies startDisabled.
    /// </summary>
    protected void SetupShowState()
    {
        if (ForceShow)
        {
            showState = ShowState.Solid;
            currentAlphaTarget = currentAlpha = 1.0f;
        }
        else
        {
            showState = ShowState.Dynamics;
            currentAlpha = currentAlphaTarget = alphaOffAmount;
        }
        setAlpha(currentAlpha);
        ControlsDisabled = startDisabled;
    }

    /// <summary>
    /// Layout runs before SetupShowState; overrides must locate their widgets before calling this,
    /// since SetupShowState calls setAlpha.
    /// </summary>
    virtual protected void Awake()
    {
        SetupPositionAndScale();
        SetupShowState();
        Inizialized = true;
    }

    virtual protected void Start()
    {
    }

    virtual protected void Update()
    {
        ManageShowState();
    }
}
