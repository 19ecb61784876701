/*
 * Three-step control for one engine slot. Clicks move it from Closed to Open and then toggle
 * between Open and Pressed, sending OnSwitch true or false on that toggle; OnClose returns it to
 * Closed. In play mode Update blinks the On variant of the current state's widget while the engine
 * at engineIndex reports Fired, and swaps the six child widgets only when the state or the blink
 * changes. Its bounds come from the closeStateOff child.
 */
using UnityEngine;

public class SingleControlManager_Fire : SingleControlManager
{



    public int engineIndex = 0;

    /// <summary>
    /// Unknow is only lastState's starting value, so the first play-mode Update always applies the
    /// widgets.
    /// </summary>
    private enum State
    {
        Unknow,
        Closed,
        Open,
        Pressed
    }
    private UIWidget closeStateOn;
    private UIWidget closeStateOff;
    private UIWidget openStateOn;
    private UIWidget openStateOff;
    private UIWidget pressedStateOn;
    private UIWidget pressedStateOff;
    State lastState = State.Unknow;
    State state = State.Closed;
    private bool onEffect = false;
    private bool lastOnEffect = false;

    public override UIWidget getBoundWidget()
    {
        return transform.Find("closeStateOff").GetComponent<UIWidget>();
    }

    private void RevealWidget()
    {
        closeStateOn = transform.Find("closeStateOn").GetComponent<UIWidget>();
        closeStateOff = transform.Find("closeStateOff").GetComponent<UIWidget>();
        openStateOn = transform.Find("openStateOn").GetComponent<UIWidget>();
        openStateOff = transform.Find("openStateOff").GetComponent<UIWidget>();
        pressedStateOn = transform.Find("pressedStateOn").GetComponent<UIWidget>();
        pressedStateOff = transform.Find("pressedStateOff").GetComponent<UIWidget>();
    }

    protected override void Awake()
    {
        RevealWidget();
        base.Awake();
    }

    /// <summary>
    /// Exactly one of the six widgets is active for each combination of state and blink phase.
    /// </summary>
    private void setByState()
    {
        closeStateOn.gameObject.SetActive(state == State.Closed && onEffect);
        closeStateOff.gameObject.SetActive(state == State.Closed && !onEffect);
        openStateOn.gameObject.SetActive(state == State.Open && onEffect);
        openStateOff.gameObject.SetActive(state == State.Open && !onEffect);
        pressedStateOn.gameObject.SetActive(state == State.Pressed && onEffect);
        pressedStateOff.gameObject.SetActive(state == State.Pressed && !onEffect);
    }

    protected override void Update()
    {
        base.Update();
        if(Application.isPlaying)
        {
            onEffect = false;
            // Blinks on during the second half of each second of scaled time, so the blink stops
            // when Time.timeScale is zero.
            if (Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].CurrentEngineState == Engine.EngineState.Fired && Time.time % 1 > 0.5f)
            {
                onEffect = true;
            }
            // Touches the widgets only on a change, not every frame.
            if (lastState != state || onEffect != lastOnEffect)
            {
                setByState();
                lastState = state;
                lastOnEffect = onEffect;
            }
        }
    }
     

    public void OnClose()
    {
        state = State.Closed;
    }

    public virtual void OnClick()
    {
        if (GetComponent<AudioSource>())
        {
            GetComponent<AudioSource>().Play();
        }
        if (state == State.Closed)
        {
            state = State.Open;
        }
        else if (state == State.Open)
        {
            state = State.Pressed;
            SendMessage("OnSwitch", true, SendMessageOptions.DontRequireReceiver);
        }
        else if (state == State.Pressed)
        {
            state = State.Open;
            SendMessage("OnSwitch", false, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void OnDragEnd()
    {
    }
}
