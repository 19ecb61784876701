/*
 * Builds a mission that starts the engines, taxis, holds at a cross path and then taxis to a gate.
 * Its steps live in seven LevelPhase lists, and createLevelSteps joins them into Steps in enum
 * order. The throttle is hidden by InstantiateControls and ShowUI, and a taxi1 step shows it
 * again. LateUpdate polls the first crossPath step on every frame. If that step completes while an
 * earlier phase is still running, Steps is rebuilt to start at crossPath. Awake places the
 * aircraft at the flight's departure airport before the base setup runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M003 : Level_Mission {

    #region Phases
    /// <summary>
    /// LateUpdate compares the current step's levelPhaseID against CROSSPATH, so the numeric order
    /// of these values matters.
    /// </summary>
    public enum Phases {
        INTRO = 0,
        MOTORE1 = 1,
        ALTRIMOTORI = 2,
        TAXI1 = 3,
        CROSSPATH = 4,
        TAXI2 = 5,
        FINISH = 6
    }
    #endregion

    /// <summary>
    /// Each phase collects the steps for one Phases value. LateUpdate adds the same crossPath,
    /// taxi2 and finish objects to Steps a second time when it rebuilds the list.
    /// </summary>
    LevelPhase intro = new LevelPhase((int)Phases.INTRO);
    LevelPhase motore1 = new LevelPhase((int)Phases.MOTORE1);
    LevelPhase altriMotori = new LevelPhase((int)Phases.ALTRIMOTORI);
    LevelPhase taxi1 = new LevelPhase((int)Phases.TAXI1);
    LevelPhase crossPath = new LevelPhase((int)Phases.CROSSPATH);
    LevelPhase taxi2 = new LevelPhase((int)Phases.TAXI2);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    #region overridden
    /// <summary>
    /// Holds the first crossPath step, so LateUpdate can test it while earlier steps are still
    /// current.
    /// </summary>
    LevelStep crossPathTrigger;
    /// <summary>
    /// Cached once in InstantiateControls. It stays hidden until the LevelStep_Do in taxi1
    /// activates it.
    /// </summary>
    Transform throttle;

    protected override void InstantiateControls()
    {
        base.InstantiateControls();

        throttle = ControlPanels[0].transform.Find("Throttle");
         throttle.gameObject.SetActive(false);

        // These names match the tutorial names passed to the two LevelStep_EngineOneStart steps in
        // motore1.
        InstantiateTutorial("Tutorial_Engine_One_Start");
        InstantiateTutorial("Tutorial_Engine_Two_Start");

    }

    RW_Airport airport;
    protected override void Awake() {
        phaseDescriptions.Add("INTRO");
        phaseDescriptions.Add("MOTORE1");
        phaseDescriptions.Add("ALTRIMOTORI");
        phaseDescriptions.Add("TAXI");
        phaseDescriptions.Add("CROSSPATH");
        phaseDescriptions.Add("FINISH");

        airport = RW_Main.Flight.departureAirport;

        // The start position is the flight's departure airport, read from RW_Main, and not the
        // current airport.
        StartLatitude = airport.Latitude;
        StartLongitude = airport.Longitude;

        InitialAircraftState initialState = null;
        initialState = new InitialAircraftState(false, false);

        StartPotenza = initialState.startPotenza;
        StartSpeed = initialState.startSpeed;
        StartCarrello = initialState.startGearState;

        // Both tanks get the same value, and it is set before base.Awake.
        rightFuelStartQuantity = leftFuelStartQuantity = 0.8f;

        base.Awake();
    }
        
    /// <summary>
    /// For each engine index, sets the input switch on only when the requested state is Started,
    /// then writes that state to the engine itself.
    /// </summary>
    private void SetEngineState(Engine.EngineState engineState)
    {
        for(int i = 0; i < ActiveAircraft.goEngineManager.engines.Length; i++)
        {
            InputManager.ActiveInputManager.setEngineSwitch(i, engineState == Engine.EngineState.Started);
            ActiveAircraft.goEngineManager[i].state = engineState;
        }
	}

    protected override void ShowUI() {
        base.ShowUI();
        Manager.instance.showPanelSelector(false, true);
        // Hides the throttle again here as well as in InstantiateControls, so it stays hidden
        // until taxi1 turns it on. The Wind child of the first panel is also hidden.
        throttle.gameObject.SetActive(false);
        Transform wind = ControlPanels[0].transform.Find("Wind");
        wind.gameObject.SetActive(false);

    }


    /// <summary>
    /// Forza ad occupare un gate libero
    /// </summary>
    protected override TaxiwayPoint LockFreeGate()
    {
        // Takes the last GATEHD-type gate in TaxiGates order. FindLast returns null when none
        // matches, so at least one such gate must exist before gate.ID is read.
        var gate = TaxiwayManager.instance.TaxiGates.FindLast((TaxiwayPoint p) =>  p.PointType == TaxiwayPoint.TaxiwayPointType.GATEHD);
        return TaxiwayManager.instance.LockFreeGate(gate.ID);
    }

    #endregion

    #region LevelSteps
    protected override void createLevelSteps() {
        #region intro

        intro.Add(new LevelStep((TextMessageEntity.CreateLocalized("m003_msg_01", 5))));

        intro.Add(new LevelStep_Wait(14));

        #endregion

        #region motore1

        motore1.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m003_msg_02", false), (int)RW_ControlManager.PanelsType.HIGH, false));
        
        motore1.Add(new LevelStep_EngineOneSwitch(TextMessageEntity.CreateLocalized("m003_msg_03", false), 0, true, "1_EngineSwitch1", "click0"));
        // Points at the tutorial created in InstantiateControls under the same name.
        motore1.Add(new LevelStep_EngineOneStart(TextMessageEntity.CreateLocalized("m003_msg_04", false), 0, "Tutorial_Engine_One_Start"));

        motore1.Add(new LevelStep(TextMessageEntity.CreateLocalized("m003_msg_05")));

        motore1.Add(new LevelStep_EngineOneSwitch(TextMessageEntity.CreateLocalized("m003_msg_06", false), 1, true, "1_EngineSwitch2", "click0"));
        motore1.Add(new LevelStep_EngineOneStart(TextMessageEntity.CreateLocalized("m003_msg_06", false), 1, "Tutorial_Engine_Two_Start"));

        #endregion

        #region altriMotori

        altriMotori.Add(new LevelStep_EngineStartAll());

        #endregion

        #region taxi1
        taxi1.Add(new LevelStep((TextMessageEntity.CreateLocalized("m003_msg_07", 0.5f, false))));
        
        taxi1.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m003_msg_07", false), (int)RW_ControlManager.PanelsType.DEFAULT, false));

        // The throttle becomes visible only at this point, right before the step that asks for
        // throttle up to 0.2.
        taxi1.Add(new LevelStep_Do(() => {
            throttle.gameObject.SetActive(true);
        }));

        taxi1.Add(new LevelStep_ELThrottleUp(TextMessageEntity.CreateLocalized("m003_msg_08", false), 0.2f, "0_Throttle"));
        taxi1.Add(new LevelStep_Wait(6));
        taxi1.Add(new LevelStep((TextMessageEntity.CreateLocalized("m003_msg_09")), "0_Throttle", "pulse"));

        taxi1.Add(new LevelStep_Wait(3));

        // Enables the thumb and the first child of Background and Checkmark on the brake control
        // before the next step references "0_Gear_And_AirBrakeBR".
        taxi1.Add(new LevelStep_Do(() => {
            Transform gab = ControlPanels[0].transform.Find("Gear_And_AirBrakeBR");

            gab.transform.Find("Thumb").gameObject.SetActive(true);
            gab.transform.Find("Background").GetChild(0).gameObject.SetActive(true);
            gab.transform.Find("Checkmark").GetChild(0).gameObject.SetActive(true);
        }));

        taxi1.Add(new LevelStep((TextMessageEntity.CreateLocalized("m003_msg_10")), "0_Gear_And_AirBrakeBR", "brake"));

        #endregion

        #region crossPath
        // The returned step is kept as crossPathTrigger. LateUpdate uses it to skip ahead when the
        // player reaches it early.
        crossPathTrigger = crossPath.Add(new LevelStep_TriggerCrossPath());
        crossPath.Add(new LevelStep_Wait(1));
        // The localized tower template is filled with the airline name as {0} and the flight
        // number as {1}.
        var msgCrossPathStop = TextMessageEntity.CreateLocalized(string.Format(Localization.Get("msg_crosspath_stop"), RW_Main.Flight.airlineData.Name, RW_Main.Flight.flightNumber), TextMessageEntity.Character.Tower, 2.5f);
        crossPath.Add(new LevelStep(msgCrossPathStop, "0_Gear_And_AirBrakeBR", "brake"));
        crossPath.Add(new LevelStep((TextMessageEntity.CreateLocalized("m003_msg_11", false)), "0_Gear_And_AirBrakeBR", "brake", null));
        crossPath.Add(new LevelStep_Wait(1.5f));
        var msgCrossPathResume = TextMessageEntity.CreateLocalized(string.Format(Localization.Get("msg_crosspath_resume"), RW_Main.Flight.airlineData.Name, RW_Main.Flight.flightNumber), TextMessageEntity.Character.Tower, true);
        crossPath.Add(new LevelStep(msgCrossPathResume));
        crossPath.Add(new LevelStep_ReachSpeed((TextMessageEntity.CreateLocalized("m003_msg_12")), 7.71666f, true));


        #endregion

        #region taxi2

        taxi2.Add(new LevelStep_ReachTaxiPoint(null, -3, 70f));
        TextMessagePool missedGatePool = new TextMessagePool(15f, TextMessageEntity.CreateLocalized("msg_reach_point_sol_01"), TextMessageEntity.CreateLocalized("msg_reach_point_sol_02"));
        // This step has no message and no control. It carries only the pool of two localized
        // messages.
        taxi2.Add(new LevelStep(null, null, null, missedGatePool));
        taxi2.Add(new LevelStep_ReachLastTaxiPoint((TextMessageEntity.CreateLocalized("m003_msg_13")), 32f));

        #endregion

        #region finish
        var msgFinish = TextMessageEntity.CreateLocalized("m003_msg_14");
        msgFinish.duration = 4f;
        finish.Add(new LevelStep(msgFinish));
        #endregion

        // The order of these calls decides play order. A normal run reaches crossPath here, and
        // LateUpdate then stops rebuilding because the phase is no longer below CROSSPATH.
        Steps.AddRange(intro);
        Steps.AddRange(motore1);
        Steps.AddRange(altriMotori);
        Steps.AddRange(taxi1);

        Steps.AddRange(crossPath);
        Steps.AddRange(taxi2);

        Steps.AddRange(finish);

        // Called last, after Steps is fully filled.
        base.createLevelSteps();
    }
    #endregion

    void LateUpdate()
    {
        // Nothing is checked until a current step exists, and nothing is checked while a stall is
        // in progress.
        if (CurrentStep == null)
            return;

        if (isStallInProgress())
        {
            return;
        }

        // Only intro, motore1, altriMotori and taxi1 (IDs 0 to 3) qualify. After the rebuild the
        // current step has ID 4, so this branch does not fire again.
        if (CurrentStep.levelPhaseID < (int)Phases.CROSSPATH)
        {   
			if (crossPathTrigger.isAccomplished())
			{
				// The running step is stopped before the list it belongs to is cleared. SetStep(0)
				// then starts crossPathTrigger's phase from its first step.
				CurrentStep.Stop();
                Steps.Clear();
                Steps.AddRange(crossPath);
                Steps.AddRange(taxi2);
                Steps.AddRange(finish);
				SetStep(0);
			}
        }
    }

    protected override void LoadWeatherSet() {
        // Turns dynamic weather off and loads fixed clear weather with few clouds at the airport
        // elevation plus 1500, with both trailing values zero.
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few,
                                                         RW_Main.Airport.Elevation + 1500f, 0, 0
        ));
    }
}
