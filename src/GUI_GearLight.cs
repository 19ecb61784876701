/*
 * Colours a landing-gear light from the active aircraft's gear state on each UpdateEvery tick. The
 * gear state is reduced to a display State plus a blink phase, and the widget is recoloured only
 * when either differs from the stored pair. Damage counts only when the damage manager's involved
 * gear equals this light's gearInvolved. With checkOnlyAllarm the light shows just the alarm
 * colour or the up colour.
 */
using UnityEngine;

public class GUI_GearLight : UpdateEveryBase
{
    public float blinkCicleTime = 0.5f;
    private UIWidget widget;

    public Color GearUpColor = Color.white;
    public Color GearDownColor = Color.green;
    public Color GearMovingColor = Color.yellow;
    public Color AllarmColor = Color.red;

    public bool checkOnlyAllarm = false;
    public DamagesManager.GearInvolved gearInvolved;
    public State currentState = State.UNKNOW;
    private bool currentBlinkState = false;

    public enum State { UNKNOW, UP, MOVING, DOWN, UNLOCK };

    void Awake()
    {
        widget = GetComponent<UIWidget>();
    }

    protected override void UpdateEvery()
    {
        Aircraft aircraft = Level.ActiveLevel.ActiveAircraft;

        State state= State.UNKNOW;
        bool blinkState = currentBlinkState;

        if (aircraft.LandingGearState == eGearState.UP)
        {
            state = State.UP;
        }
        else if (aircraft.LandingGearState == eGearState.TOUP || aircraft.LandingGearState == eGearState.TODOWN)
        {
            state = State.MOVING;
            // The phase is true in the second half of each cycle: with a 0.5 s cycle, Time.time
            // 1.3 leaves 0.3, which is above 0.25, so the phase is true.
            blinkState = Time.time % blinkCicleTime > blinkCicleTime / 2;
        }
        else if (aircraft.LandingGearState == eGearState.DOWN)
        {
            // A damaged down gear on this light's side reports UNLOCK and blinks; otherwise it
            // reads as a steady DOWN.
            if (aircraft.damageManager.gear.isCurrentyDamaged && aircraft.damageManager.gearInvolved == gearInvolved)
            {
                state = State.UNLOCK;
                blinkState = Time.time % blinkCicleTime > blinkCicleTime / 2; 
            } 
            else
                state = State.DOWN;
        }
        else if (aircraft.LandingGearState == eGearState.UNLOCK)
        {
            // A gear in UNLOCK state shows as blinking MOVING only when the damage involves this
            // side; otherwise it reads DOWN.
            if (aircraft.damageManager.gear.isCurrentyDamaged && aircraft.damageManager.gearInvolved == gearInvolved) {
                state = State.MOVING;
                blinkState = Time.time % blinkCicleTime > blinkCicleTime / 2;
            }
            else
                state = State.DOWN;
        }

        // Outside the blinking cases blinkState keeps its stored value, so a steady state stops
        // triggering recolours once it is stored.
        if (state != currentState || blinkState!=currentBlinkState) {
            currentState = state;
            currentBlinkState = blinkState;
            if (checkOnlyAllarm) {
                if (currentState == State.UNLOCK && currentBlinkState)
                    widget.color = AllarmColor;
                else
                    widget.color = GearUpColor;
            } else {
                if (currentState == State.UP)
                    widget.color = GearUpColor;
                if (currentState == State.MOVING)
                    widget.color = currentBlinkState ? GearMovingColor : GearUpColor;
                if (currentState == State.DOWN)
                    widget.color = GearDownColor;
                if (currentState == State.UNLOCK)
                    widget.color = AllarmColor;
            }
        }
    }
}
