using UnityEngine;

public class GUI_Gear_WithBrake_NGUI : MonoBehaviour
{
    private SingleControlManager_Slider_And_Switch control_switch;
    private AudioSource gearAudioFail;
    void Awake()
    {
        control_switch = GetComponent<SingleControlManager_Slider_And_Switch>();
        // Expects a child named GearFailAudio carrying an AudioSource.
        this.gearAudioFail = this.transform.Find("GearFailAudio").GetComponent<AudioSource>();
    }

    void Start()
    {
        control_switch.Checked = InputManager.ActiveInputManager.StatoLandingGear == eGearState.DOWN || InputManager.ActiveInputManager.StatoLandingGear == eGearState.TODOWN;
    }

    void OnEnable()
    {
        if (control_switch.Inizialized)
            control_switch.Checked = InputManager.ActiveInputManager.StatoLandingGear == eGearState.DOWN || InputManager.ActiveInputManager.StatoLandingGear == eGearState.TODOWN;
    }

    void OnSwitch()
    {
        Aircraft aircraft = Level.ActiveLevel.ActiveAircraft;
        bool mainWheelIsBroken = aircraft.wheelFrontScript.broken || aircraft.wheelLeftScript.broken || aircraft.wheelRightScript.broken;


        if (InputManager.ActiveInputManager.StatoAereo == eAereoState.INVOLO
            && (InputManager.ActiveInputManager.StatoLandingGear == eGearState.UP
            && (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_ADVANCED) && !TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_ADVANCED) || StateManager.ActiveStateManager.Speed < Level.ActiveLevel.AircraftModel.VLO)
            || InputManager.ActiveInputManager.StatoLandingGear == eGearState.DOWN)
            && !mainWheelIsBroken) {

            if (InputManager.ActiveInputManager.StatoLandingGear == eGearState.UP)
                InputManager.ActiveInputManager.AnimLandingGearDown();
            else
                InputManager.ActiveInputManager.AnimLandingGearUp();
        } else {
            // Only an UP gear at or above VLO during the tutorial shows the GearLimit notice;
            // every refusal still undoes the switch and plays the fail sound.
            if (InputManager.ActiveInputManager.StatoAereo == eAereoState.INVOLO && InputManager.ActiveInputManager.StatoLandingGear == eGearState.UP
                && StateManager.ActiveStateManager.Speed >= Level.ActiveLevel.AircraftModel.VLO) {
                if (TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_ADVANCED) || TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_ADVANCED))
                    Level.ActiveLevel.showGenericInfoEvidence("GearLimit");
            }
            control_switch.Checked = !control_switch.Checked;
            gearAudioFail.Play();
        }
    }

}
