/*
 * Runs a cabin-smoke lesson. After a takeoff, cabin smoke starts and a 300-second level timer is
 * activated. A return path through three extra points to the departure airport is built and shown,
 * and the player aligns to it. MissionTimeOut is overridden to trigger a collision on the
 * aircraft. LateUpdate jumps to the finish if the stop is accomplished while the main event is
 * still running.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M032 : Level_Mission
{
    #region Phases

    public enum Phases
    {
        TAKEOFF,
        MAINEVENT,
        STOPPING,
        FINISH
    }

    private LevelStep stopStep;
    private LevelPhase takeoff = new LevelPhase((int)Phases.TAKEOFF);
    private LevelPhase mainevent = new LevelPhase((int)Phases.MAINEVENT);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    #endregion Phases

    #region Initialization

    protected override void Awake()
    {
        // Set before base.Awake() runs, together with the phase names in enum order.
        hasTargetOnTakeoff = false;
        phaseDescriptions.Add("TAKEOFF");
        phaseDescriptions.Add("MAINEVENT");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");
        base.Awake();

        rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    /// <summary>
    /// Passes its fixed string to ActiveAircraft.Collisione instead of the base behaviour.
    /// </summary>
    public override void MissionTimeOut()
    {
        ActiveAircraft.Collisione("fuococabina");
    }

    protected override void createLevelSteps()
    {
        #region TAKEOFF

        takeoff.Add(new LevelStep(TextMessageEntity.CreateLocalized("m032_msg_01")));
        takeoff.Add(new LevelStep_TakeOff(TextMessageEntity.CreateLocalized("m032_msg_02"), 2000f, 800));

        takeoff.Add(new LevelStep(TextMessageEntity.CreateLocalized("m032_msg_03", true)));
        takeoff.Add(new LevelStep_Wait(6));

        #endregion TAKEOFF

        #region MAINEVENT

        mainevent.Add(new LevelStep_Do(StartCabinSmoke));

        mainevent.Add(new LevelStep_Wait(2));

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m032_msg_04")));
        // Starts a 300-second (five-minute) timer at this point in the sequence, after the smoke
        // and the first message.
        mainevent.Add(new LevelStep_Do(delegate { Level.ActiveLevel.ActivateTimer(300.0f); }));

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m032_msg_05")));

        //Aligns new path while turning
        mainevent.Add(new LevelStep_Do(ReAlignPath));
        mainevent.Add(new LevelStep_AlignNextFlightPoint(null));
        mainevent.Add(new LevelStep_Do(ShowNewPath));

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m032_msg_06", 6.0f, true)));
        mainevent.Add(new LevelStep_Wait(8));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m032_msg_07", true)));
        mainevent.Add(new LevelStep_Wait(8));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m032_msg_08", true)));
        mainevent.Add(new LevelStep_Wait(8));

        #endregion MAINEVENT

        #region STOPPING

        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m032_msg_09"), RW_Main.Airport.Ident));

        #endregion STOPPING

        #region FINISH

        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m032_msg_10")));

        #endregion FINISH

        Steps.AddRange(takeoff);
        Steps.AddRange(mainevent);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);
    }

    /// <summary>
    /// Any change to these three points must be copied into ShowNewPath, because both build their
    /// own list.
    /// </summary>
    private void ReAlignPath()
    {
        List<Vector3> newExtraFlightPoints = new List<Vector3>() { new Vector3(-4000, 700, 2000), new Vector3(-4000, 600, -4000), new Vector3(0, 500, -4000) };
        RecalculatePathForLanding(RW_Main.Flight.departureAirport, newExtraFlightPoints);
    }

    private void ShowNewPath()
    {
        List<Vector3> newExtraFlightPoints = new List<Vector3>() { new Vector3(-4000, 700, 2000), new Vector3(-4000, 600, -4000), new Vector3(0, 500, -4000) };
        // A failed recalculation hides the ribbon. Either way RefreshFlightPath runs afterwards.
        if (RecalculatePathForLanding(RW_Main.Flight.departureAirport, newExtraFlightPoints))
        {
            // Resets the ribbon state so the new path is shown as not yet flown.
            firstPointAfterTakeoff = false;
            flightPathRibbon.accomplished = false;
            flightPathRibbonVisible = true;
        }
        else
        {
            flightPathRibbonVisible = false;
        }
        RefreshFlightPath();
    }

    #endregion Initialization

    void LateUpdate()
    {
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) return;

        if (isStallInProgress()) return;

        // MAINEVENT is phase id 1. A stop accomplished during it drops every remaining step and
        // runs only the finish phase from its first step.
        if (CurrentStep.levelPhaseID == (int)Phases.MAINEVENT && stopStep.isAccomplished())
        {
            CurrentStep.Stop();
            Steps.Clear();
            Steps.AddRange(finish);
            SetStep(0);
        }
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        // The fourth argument is offset by the airport elevation.
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.None, RW_Main.Airport.Elevation + 3000f, 0.0f, 0), 0.0f);
    }
}
