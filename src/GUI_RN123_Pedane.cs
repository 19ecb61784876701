/*
 * Shows and sets one of two aircraft options through a switch with a label and a Fail widget:
 * option A when Anteriore is set, B otherwise. Each tick it forces the switch back to the input
 * manager's value if the two differ, plays soundFails and flashes the Fail widget for ten ticks.
 * The label blinks while the model plays the matching animation.
 */
using UnityEngine;

public class GUI_RN123_Pedane : UpdateEveryBase {

    private UIWidget label;
    private UIWidget fail;

    public bool Anteriore;
    public AudioClip soundFails;

    public Color colorOn;
    public Color colorOff;
    public Color failColorOn;

    SingleControlManager_Switch scmSwitch;

    void Awake() {
        scmSwitch = GetComponent<SingleControlManager_Switch>();
        label = scmSwitch.transform.Find("label").GetComponent<UIWidget>();
        fail = scmSwitch.transform.Find("Fail").GetComponent<UIWidget>();
    }    

    protected override void OnEnable()
    {
        base.OnEnable();
        scmSwitch.Checked = InputManagerValue;        
    }

    /// <summary>
    /// Toggled at the end of every tick, giving the blink phase for both widgets.
    /// </summary>
    private bool lampeggio;

    private int lastFail = 0;

    private bool InputManagerValue
    {
        get
        {
            return Anteriore ? InputManager.ActiveInputManager.isAircraftOptionAOn : InputManager.ActiveInputManager.isAircraftOptionBOn;
        }
        set
        {
            if (Anteriore)
                InputManager.ActiveInputManager.setAircraftOptionA(value);
            else
                InputManager.ActiveInputManager.setAircraftOptionB(value);
        }
    }

    void OnSwitch(bool value) {
        InputManagerValue = value;
    }

    protected override void UpdateEvery() {
        // A mismatch between the switch and the option is treated as a failure: the switch is
        // reset, the sound plays and the ten-tick flash starts.
        if(scmSwitch.Checked != InputManagerValue)
        {
            scmSwitch.Checked = InputManagerValue;
            label.GetComponent<AudioSource>().clip = soundFails;
            label.GetComponent<AudioSource>().Play();
            lastFail = 10;
        }

        if (lastFail > 0)
        {
            lastFail--;
            fail.color = lampeggio ? failColorOn : colorOff;
        }
        else
        {
            fail.color = colorOff;
        }
        
        if (Level.ActiveLevel.ActiveAircraft.goModel.GetComponent<Animation>().IsPlaying(Anteriore?"nose":"pedana"))
        {
            label.color = lampeggio ? colorOn : colorOff;
        }
        else
            label.color = InputManagerValue ? colorOn : colorOff;

        lampeggio = !lampeggio;
    }
}
