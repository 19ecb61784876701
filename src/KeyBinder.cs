/*
 * Maps named input buttons to cockpit controls. Each KeyMapping pairs a button name with a control
 * type, a target GameObject and a signed value. On Awake, KeyBinder resolves the components each
 * entry needs and builds one help label per on-screen control. Update then polls every entry and
 * either drives InputManager fields directly or forwards the press to the cached component.
 * Entries that accelerate while held accumulate extra rate in multiply and reset it on release.
 * The help labels are visible only while the help key is held.
 */
using System;
using UnityEngine;
#region KeyMapping Class

[Serializable]
public class KeyMapping
{
    /// <summary>
    /// How value is read depends on the type: its sign sets direction for Slider, Rudder, Throotle,
    /// Flap and a turning Rotor, and a Rotor with value zero acts as an on/off toggle.
    /// </summary>
    public enum KeyMappingType
    {
        Button,
        Slider,
        Brake,
        Rudder,
        Throotle,
        Flap,
        Gear,
        Switch,
        Rotor,
        UIButton,
        Selector
    }

    /// <summary>
    /// Added to multiply per second of holding, scaled by value for Slider and Rudder and by 0.5
    /// for Rotor.
    /// </summary>
    public float progressionFactor = 0.1f;
    /// <summary>
    /// Button name passed to Input and JoypadBridge queries, and resolved to keyCode for the help
    /// label.
    /// </summary>
    public string KeyCodeString;

    public KeyMapping.KeyMappingType MapType;

    public GameObject target;

    public float value;


    /// <summary>
    /// Filled by BuildHelpLabel and shown as the label text.
    /// </summary>
    [HideInInspector]
    public string keyCode;
    [HideInInspector]
    public UISlider slider;
    [HideInInspector]
    public SingleControlManager button;
    /// <summary>
    /// Extra rate built up while the key is held; every accelerating type sets it back to 0 on
    /// release.
    /// </summary>
    [HideInInspector]
    public float multiply;
    [HideInInspector]
    public GUI_AutopilotRotor rotor;
    [HideInInspector]
    public UIButton uibutton;

    public override string ToString()
    {
        // Argument index 4 is keyCode, which is printed in brackets right after KeyCodeString.
        return string.Format("[KeyMapping] {0} ({4}) {1} {2} {3}", new object[] { this.KeyCodeString, this.MapType, this.target, this.value, this.keyCode });
    }
}
#endregion

public class KeyBinder : MonoBehaviour
{

    public KeyMapping[] keyMapping;
    protected KeyCode keyCode;

    public GameObject HelpLabelReference;
    public GameObject HelpObjects;

    /// <summary>
    /// Resolved at the end of BuildHelpLabel; Update uses it to show the help labels.
    /// </summary>
    KeyCode keyCodeHelp;

    /// <summary>
    /// Labels are built first and the container hidden afterwards, so they exist but stay invisible
    /// until the help key is pressed.
    /// </summary>
    protected virtual void Awake()
    {
        BuildHelpLabel();
        HelpObjects.SetActive(false);
    }

    public void BuildHelpLabel()
    {
        // Clears labels left by an earlier call; Unity defers Destroy to the end of the frame, so
        // old and new children briefly coexist.
        for (int i = 0; i < HelpObjects.transform.childCount; i++)
            GameObject.Destroy(HelpObjects.transform.GetChild(i).gameObject);

        foreach (KeyMapping k in keyMapping)
        {
            k.keyCode = JoypadBridge.getKeyCodeOf(k.KeyCodeString);
            // Button and Selector share the button field; each type caches only the component its
            // Update case uses.
            if (k.MapType == KeyMapping.KeyMappingType.Slider) k.slider = k.target.GetComponent<UISlider>();
            if (k.MapType == KeyMapping.KeyMappingType.UIButton) k.uibutton = k.target.GetComponent<UIButton>();
            if (k.MapType == KeyMapping.KeyMappingType.Button) k.button = k.target.GetComponent<SingleControlManager>();
            if (k.MapType == KeyMapping.KeyMappingType.Selector) k.button = k.target.GetComponent<SingleControlManager>();
            if (k.MapType == KeyMapping.KeyMappingType.Rotor) k.rotor = k.target.GetComponent<GUI_AutopilotRotor>();

            // Brake, Rudder, Throotle, Flap and Gear drive InputManager values with no visible
            // target, so they get no label.
            if (k.MapType == KeyMapping.KeyMappingType.Button ||
                k.MapType == KeyMapping.KeyMappingType.UIButton ||
                k.MapType == KeyMapping.KeyMappingType.Selector ||
                k.MapType == KeyMapping.KeyMappingType.Switch ||
                k.MapType == KeyMapping.KeyMappingType.Slider ||
                k.MapType == KeyMapping.KeyMappingType.Rotor)
            {


                // Each label is a copy of the template, parented to HelpObjects and anchored to
                // the mapping's target.
                GameObject level = NGUITools.AddChild(HelpObjects, HelpLabelReference) as GameObject;

                UILabel lbl = level.GetComponent<UILabel>();
                UIAnchor anchor = level.GetComponent<UIAnchor>();
                anchor.container = k.target;

                if (k.MapType == KeyMapping.KeyMappingType.Slider)
                {
                    // A negative value flips the side. A BottomToTop slider with value -1 gets a
                    // label 128 px below its anchor, and horizontal sliders use twice the
                    // distance, 256 px.
                    float offset = 128f;
                    if (k.value < 0f) offset *= -1f;

                    if (k.slider.fillDirection == UIProgressBar.FillDirection.BottomToTop) anchor.relativePixelOffset = new Vector3(0f, offset, 0f);
                    if (k.slider.fillDirection == UIProgressBar.FillDirection.TopToBottom) anchor.relativePixelOffset = new Vector3(0f, -offset, 0f);
                    if (k.slider.fillDirection == UIProgressBar.FillDirection.LeftToRight) anchor.relativePixelOffset = new Vector3(offset * 2f, 0f, 0f);
                    if (k.slider.fillDirection == UIProgressBar.FillDirection.RightToLeft) anchor.relativePixelOffset = new Vector3(-offset * 2f, 0f, 0f);
                }

                // Switch labels sit at the collider centre, with its z dropped by the cast.
                if (k.MapType == KeyMapping.KeyMappingType.Switch) anchor.relativePixelOffset = (Vector2)k.target.GetComponent<BoxCollider>().center;

                if (k.MapType == KeyMapping.KeyMappingType.Rotor)
                {
                    // Rotor offsets are (45, 30) for a positive value, (-45, 30) for a negative
                    // one, and (0, -30) for the on/off toggle at zero.
                    float XOffset = 45f;
                    if (k.value < 0f) XOffset *= -1f;

                    float YOffset = 30f;
                    if (k.value == 0f)
                    {
                        XOffset = 0f;
                        YOffset *= -1f;
                    }

                    anchor.pixelOffset = new Vector3(XOffset, YOffset, 0f);
                }

                lbl.text = string.Format("{0}", k.keyCode);
                level.SetActive(true);
            }


        }

        // The help key is looked up through InputKeys, not JoypadBridge.
        keyCodeHelp = InputKeys.getKeyCodeOf("KeyHelp");
    }

    // Update is called once per frame
    void Update()
    {

        foreach (KeyMapping k in keyMapping)
        {
            switch (k.MapType)
            {

                //Aerobrake
                case KeyMapping.KeyMappingType.Brake:

                    // The Lerp factor of deltaTime*5 moves Airbrake about 8% of the remaining gap
                    // per frame at 60 fps, easing toward 1 while held and toward 0 after release.
                    if (JoypadBridge.GetButton(k.KeyCodeString))
                        InputManager.ActiveInputManager.Airbrake = Mathf.Lerp(InputManager.ActiveInputManager.Airbrake, 1f, Time.deltaTime * 5f);
                    else
                        InputManager.ActiveInputManager.Airbrake = Mathf.Lerp(InputManager.ActiveInputManager.Airbrake, 0f, Time.deltaTime * 5f);


                    break;

                //Switch
                case KeyMapping.KeyMappingType.Switch:
                    if (Input.GetButtonDown(k.KeyCodeString))
                        k.target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    break;

                //Flap
                case KeyMapping.KeyMappingType.Flap:

                    // Each press moves one step along 0, 10, 15, 25, 40, matched by exact
                    // equality. Any other Flaps value, such as 20 set from a joypad axis at 0.5,
                    // matches no branch and stays unchanged.
                    if (Input.GetButtonDown(k.KeyCodeString))
                    {
                        if (k.value > 0f)
                        {
                            if (InputManager.ActiveInputManager.Flaps == 0f)
                                InputManager.ActiveInputManager.Flaps = 10f;
                            else if (InputManager.ActiveInputManager.Flaps == 10f)
                                InputManager.ActiveInputManager.Flaps = 15f;
                            else if (InputManager.ActiveInputManager.Flaps == 15f)
                                InputManager.ActiveInputManager.Flaps = 25f;
                            else if (InputManager.ActiveInputManager.Flaps == 25f)
                                InputManager.ActiveInputManager.Flaps = 40f;

                        }
                        else
                        {
                            if (InputManager.ActiveInputManager.Flaps == 40f)
                                InputManager.ActiveInputManager.Flaps = 25f;
                            else if (InputManager.ActiveInputManager.Flaps == 10f)
                                InputManager.ActiveInputManager.Flaps = 0f;
                            else if (InputManager.ActiveInputManager.Flaps == 15f)
                                InputManager.ActiveInputManager.Flaps = 10f;
                            else if (InputManager.ActiveInputManager.Flaps == 25f)
                                InputManager.ActiveInputManager.Flaps = 15f;
                        }
                    }
                    break;

                //Gear
                case KeyMapping.KeyMappingType.Gear:

                    if (Input.GetButtonDown(k.KeyCodeString))
                    {
                        Aircraft ActiveAircraft = Level.ActiveLevel.ActiveAircraft;

                        // A broken front, left or right wheel blocks any gear movement.
                        bool BrokenGear = ActiveAircraft.wheelFrontScript.broken ||
                                          ActiveAircraft.wheelLeftScript.broken ||
                                          ActiveAircraft.wheelRightScript.broken;

                        // Only while StatoAereo is INVOLO: raising a DOWN gear is always allowed.
                        // Lowering an UP gear is allowed outside the LANDING_ADVANCED tutorial, or
                        // inside it when Speed is below VLO.
                        if (InputManager.ActiveInputManager.StatoAereo == eAereoState.INVOLO &&
                       ((InputManager.ActiveInputManager.StatoLandingGear == eGearState.UP && ((!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_ADVANCED) && !TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_ADVANCED)) || StateManager.ActiveStateManager.Speed < Level.ActiveLevel.AircraftModel.VLO))
                       || InputManager.ActiveInputManager.StatoLandingGear == eGearState.DOWN)
                            && !BrokenGear)
                        {

                            if (InputManager.ActiveInputManager.StatoLandingGear == eGearState.UP)
                                InputManager.ActiveInputManager.AnimLandingGearDown();
                            else
                                InputManager.ActiveInputManager.AnimLandingGearUp();

                        }
                        else if (InputManager.ActiveInputManager.StatoAereo == eAereoState.INVOLO &&
                                 InputManager.ActiveInputManager.StatoLandingGear == eGearState.UP &&
                                 StateManager.ActiveStateManager.Speed >= Level.ActiveLevel.AircraftModel.VLO)
                        {

                            // A refused lowering above VLO only shows the GearLimit notice when
                            // the LANDING_ADVANCED tutorial is active.
                            if (TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_ADVANCED) ||
                                TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_ADVANCED))
                                Level.ActiveLevel.showGenericInfoEvidence("GearLimit");
                        }
                    }

                    break;

                //Rudder
                case KeyMapping.KeyMappingType.Rudder:
                    // Both branches use the same formula, because value's sign already gives the
                    // direction. With value 0.5 and progressionFactor 0.1, multiply grows 0.05 per
                    // second, so after 2 s held the rate is 0.6 per second, clamped to the range
                    // -1 to 1.
                    if (Input.GetButton(k.KeyCodeString))
                    {
                        if (k.value > 0f)
                            InputManager.ActiveInputManager.RudderValue = Mathf.Clamp(InputManager.ActiveInputManager.RudderValue + (k.value + k.multiply) * Time.deltaTime, -1f, 1f);
                        else
                            InputManager.ActiveInputManager.RudderValue = Mathf.Clamp(InputManager.ActiveInputManager.RudderValue + (k.value + k.multiply) * Time.deltaTime, -1f, 1f);


                        k.multiply += k.value * Time.deltaTime * k.progressionFactor;

                    }
                    else
                    {
                        // After release the rudder eases back toward centre instead of snapping to
                        // 0.
                        InputManager.ActiveInputManager.RudderValue = Mathf.Lerp(InputManager.ActiveInputManager.RudderValue, 0f, Time.deltaTime * 2f);
                        k.multiply = 0f;
                    }
                    break;

                //Slider
                case KeyMapping.KeyMappingType.Slider:

                    // Zero steps means a continuous slider, which moves smoothly while held and
                    // accelerates through multiply. KeyCommand goes to both the slider and its
                    // parent, where a SingleControlManager may sit.
                    if (k.slider.numberOfSteps == 0)
                    {
                        if (JoypadBridge.GetButton(k.KeyCodeString))
                        {
                            k.slider.SendMessage("KeyCommand", SendMessageOptions.DontRequireReceiver);
                            (k.slider.transform.parent).gameObject.SendMessage("KeyCommand", SendMessageOptions.DontRequireReceiver);


                            k.slider.value = Mathf.Clamp01(k.slider.value + (k.value + k.multiply) * Time.deltaTime);
                            k.multiply += k.value * Time.deltaTime * k.progressionFactor;

                        }
                        else
                            k.multiply = 0f;
                    }
                    else
                    {
                        // A stepped slider moves one step per press: with 5 steps each press adds
                        // or removes 1/4 = 0.25.
                        if (Input.GetButtonDown(k.KeyCodeString))
                        {
                            if (k.value > 0f)
                                k.slider.value = Mathf.Clamp01(k.slider.value + (1.0f / (float)(k.slider.numberOfSteps - 1)));
                            else
                                k.slider.value = Mathf.Clamp01(k.slider.value - (1.0f / (float)(k.slider.numberOfSteps - 1)));
                        }

                    }

                    break;

                //Throotle
                case KeyMapping.KeyMappingType.Throotle:
                    // A positive value only raises Potenza while held. A negative one lowers
                    // Potenza and, once it reaches 0 with the key still held, raises Inversori by
                    // 0.3 per second, about 3.3 s from 0 to 1.
                    if (k.value > 0f)
                    {
                        if (Input.GetButton(k.KeyCodeString))
                            InputManager.ActiveInputManager.Potenza = Mathf.Clamp01(InputManager.ActiveInputManager.Potenza + k.value * Time.deltaTime);

                    }
                    else
                    {
                        if (Input.GetButton(k.KeyCodeString))
                        {
                            InputManager.ActiveInputManager.Potenza = Mathf.Clamp01(InputManager.ActiveInputManager.Potenza + k.value * Time.deltaTime);

                            if (InputManager.ActiveInputManager.Potenza == 0f)
                            {
                                InputManager.ActiveInputManager.Inversori = Mathf.Clamp01(InputManager.ActiveInputManager.Inversori + 0.3f * Time.deltaTime);

                            }
                        }

                        if (InputManager.ActiveInputManager.Inversori > 0f)
                        {
                            // Inversori falls by 0.3 per second when the key is released, or while
                            // the aircraft's Stato is not ATERRA, even with the key still held.
                            if (!Input.GetButton(k.KeyCodeString) || (Level.ActiveLevel.ActiveAircraft).Stato != eAereoState.ATERRA)
                            {
                                InputManager.ActiveInputManager.Inversori = Mathf.Clamp01(InputManager.ActiveInputManager.Inversori - 0.3f * Time.deltaTime);
                            }
                        }

                    }


                    break;

                //Button
                case KeyMapping.KeyMappingType.Button:

                    // Press and release are forwarded separately, so the control sees the whole
                    // hold.
                    if (Input.GetButtonDown(k.KeyCodeString))
                        k.button.OnPress(true);

                    if (Input.GetButtonUp(k.KeyCodeString))
                        k.button.OnPress(false);

                    break;

                //Selector
                case KeyMapping.KeyMappingType.Selector:

                    if (Input.GetButtonDown(k.KeyCodeString))
                        (k.button as SingleControlManager_RotatingSwitch).OnClick();

                    break;

                //UIButton
                case KeyMapping.KeyMappingType.UIButton:

                    if (Input.GetButtonDown(k.KeyCodeString))
                        k.uibutton.SendMessage("OnClick");

                    break;

                //Rotor
                case KeyMapping.KeyMappingType.Rotor:

                    // A zero value toggles the rotor once per press. Otherwise each held frame
                    // rotates by value times a factor from 1 to 11 as multiply grows; with
                    // progressionFactor 0.1 it reaches the cap after 200 s.
                    if (k.value == 0)
                    {
                        if (Input.GetButtonDown(k.KeyCodeString))
                            k.rotor.OnOff();
                    }
                    else
                    {
                        if (Input.GetButton(k.KeyCodeString))
                        {
                            k.rotor.KeyRotate(k.value * (1f + Mathf.Clamp(k.multiply, 0f, 10f)));
                            k.multiply += k.progressionFactor * Time.deltaTime * 0.5f;
                        }
                        else
                        {
                            k.multiply = 0f;
                        }

                    }

                    break;
            }
        }

        // Pressing the help key shows the labels and releasing it hides them.
        if (Input.GetKeyDown(keyCodeHelp))
        {
            HelpObjects.SetActive(true);
        }
        if (Input.GetKeyUp(keyCodeHelp))
        {
            HelpObjects.SetActive(false);
        }

        // Also hides the labels on any frame the help key is not held, so they never stay up
        // without a matching key-up.
        if (HelpObjects.activeSelf && !Input.GetKey(keyCodeHelp))
            HelpObjects.SetActive(false);

    }

}
