/*
 * Runs a mission in which the player starts at rest, takes off, flies away from the airport,
 * drains fuel from both tanks to matching levels, then follows a rebuilt path back and lands.
 * createLevelSteps fills one list per phase and appends them to Steps in Phases order. LateUpdate
 * watches the shared landing step. If the player lands during the DEFUEL phase, or reaches
 * STOPPING without a landing, it replaces Steps with a shorter list and starts it at step 0.
 * StartMission adds extra mass and a flight-point target above the airport.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M009 : Level_Mission
{
    public enum Phases
    {
        STARTING,
        DEFUEL,
        DEFUEL_OK,
        ATTERRAGGIO,
        STOPPING,
        FINISH
    }

    /// <summary>
    /// LateUpdate compares CurrentStep.levelPhaseID against these Phases values, so each list is
    /// built with its matching id.
    /// </summary>
    LevelPhase starting = new LevelPhase((int)Phases.STARTING);
    LevelPhase defuel = new LevelPhase((int)Phases.DEFUEL);
    LevelPhase defuel_ok = new LevelPhase((int)Phases.DEFUEL_OK);
    LevelPhase atterragio = new LevelPhase((int)Phases.ATTERRAGGIO);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);
    /// <summary>
    /// Landing step shared between the landing phase and LateUpdate, which reads it to detect a
    /// landing made too early or one that is missing.
    /// </summary>
    LevelStep stepAtterraggio;
    protected override void Awake()
    {
        // Assigned before base.Awake, which runs the virtual setup of Level, so that setup already
        // sees no takeoff target.
        hasTargetOnTakeoff = false;

        // One description per Phases value, added in the same order as the enum.
        phaseDescriptions.Add("STARTING");
        phaseDescriptions.Add("DEFUEL");
        phaseDescriptions.Add("DEFUEL_OK");
        phaseDescriptions.Add("ATTERRAGGIO");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");

        // fa chiamare le funzioni virtuali di Level ---IMPORTANTE---
        base.Awake();

        // Zero power and zero speed start the aircraft at rest. Both tanks are set after
        // base.Awake and then passed to the fuel manager together.
        StartPotenza = 0.0f;
        StartSpeed = 0;
        rightFuelStartQuantity = leftFuelStartQuantity = 1;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    public override void StartMission()
    {
        base.StartMission();

        // Extra mass is a third of the rigid body mass: a mass of 30000 gives 10000.
        ActiveAircraft.fuelManager.extraMass = ActiveAircraft.RigidBody.mass / 3.0f; // per scaricare carburante in più
        // The target prefab is placed 20 units above the airport elevation and initialized as a
        // custom target.
        GameObject botsphereObj = RW_WorldManager.instance.AddAirElement(RW_Main.Airport, RW_Main.Airport.Elevation + 20, RW_Main.Airport.Ident, "rworld/prefabs/FlightPointTarget");
        RW_FlightPointTarget botsphere = botsphereObj.GetComponent<RW_FlightPointTarget>();
        botsphere.InitializeCustomTarget();
    }

    protected override void createLevelSteps()
    {
        // decollo e allontanamento
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m009_msg_01")));
        // The target speed is half of VR: with VR 140, the step waits for 70.
        starting.Add(new LevelStep_ReachSpeed(TextMessageEntity.CreateLocalized("m009_msg_02"), ActiveAircraft.VR / 2.0f, true));
        starting.Add(new LevelStep_TakeOff(TextMessageEntity.CreateLocalized("m009_msg_03"), 0, 50));
        starting.Add(new LevelStep_GearUp(TextMessageEntity.CreateLocalized("m009_msg_04")));
        starting.Add(new LevelStep_FlyFrom(null, RW_Main.Airport, 4000, false));
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m009_msg_05")));

        // defuel
        defuel.Add(new LevelStep(TextMessageEntity.CreateLocalized("m009_msg_06")));
        defuel.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m009_msg_07", false), 4, true));
        defuel.Add(new LevelStep(TextMessageEntity.CreateLocalized("m009_msg_08"), "4_FuelPanel", "EvidenceQty"));
        // The left tank is drained first, down to a ratio of 0.5.
        defuel.Add(new LevelStep_Defuel(TextMessageEntity.CreateLocalized("m009_msg_09"), FuelManager.TankPosition.Left, 0.5f));
        defuel.Add(new LevelStep(TextMessageEntity.CreateLocalized("m009_msg_10"), "4_FuelPanel", "EvidenceAsy"));
        // The right-tank step is built only when this Do step runs, so its target is the left
        // ratio actually reached (e.g. 0.48, not 0.5). It is inserted straight after the current
        // step in Steps but belongs to no phase list, so any rebuilt Steps list leaves it out.
        defuel.Add(new LevelStep_Do(new LevelStep_Do.StepAction(() =>
        {
            Steps.Insert(CurrentStepIndex + 1, new LevelStep_Defuel(TextMessageEntity.CreateLocalized("m009_msg_11"),
                FuelManager.TankPosition.Right, ActiveAircraft.fuelManager.getTankRatio(FuelManager.TankPosition.Left)));
        })));

        // defuel ok, riallineo percorso
        defuel_ok.Add(new LevelStep_Do(ReAlignPath));
        defuel_ok.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m009_msg_12"), 0));
        defuel_ok.Add(new LevelStep_Wait(1.5f));

        // ritorno all'airbase
        atterragio.Add(new LevelStep_AlignNextFlightPoint(TextMessageEntity.CreateLocalized("m009_msg_13"), 4.0f));
        // The new path is drawn only after the player has aligned with the next flight point.
        atterragio.Add(new LevelStep_Do(ShowNewPath));
        atterragio.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m009_msg_14"), 5));
        stepAtterraggio = atterragio.Add(new LevelStep_ELLandingAirbaseTutorial(null, RW_Main.Airport.Ident)); // fa attendere finchè nel prato

        // info su vettore di fermata
        stopping.Add(new LevelStep_InversoriTutorial(TextMessageEntity.CreateLocalized("m009_msg_15"), RW_Main.Airport.Ident));

        // congratulazioni per la partecipazione
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m009_msg_16")));

        // The order of these AddRange calls is the order in which the steps run.
        Steps.AddRange(starting);
        Steps.AddRange(defuel);
        Steps.AddRange(defuel_ok);
        Steps.AddRange(atterragio);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        // fa chiamare le funzioni virtuali di Level_Mission ---IMPORTANTE NESSUNO STEP PIU AVANTI DI QUESTA CHIAMATA---
        base.createLevelSteps();
    }

    /// <summary>
    /// Uses the same four control points as ShowNewPath but ignores whether the path was rebuilt,
    /// and leaves the ribbon and its visibility unchanged.
    /// </summary>
    void ReAlignPath()
    {
        List<Vector3> cps = new List<Vector3>() {
                    new Vector3(5000, 700, 500),
                    new Vector3(4000, 400, -3000),
                    new Vector3(2000, 400, -3500),
                    new Vector3(0, 300, -2500) };

        RecalculatePathForLanding(RW_Main.Flight.departureAirport, cps);
    }

    void ShowNewPath()
    {
        List<Vector3> cps = new List<Vector3>() {
                    new Vector3(5000, 700, 500),
                    new Vector3(4000, 400, -3000),
                    new Vector3(2000, 400, -3500),
                    new Vector3(0, 300, -2500) };

        // On success the ribbon is reset to not accomplished and shown; on failure it is hidden.
        // Either way, RefreshFlightPath redraws it.
        if (RecalculatePathForLanding(RW_Main.Flight.departureAirport, cps))
        {
            firstPointAfterTakeoff = false;

            // flightpath riallineato
            flightPathRibbon.accomplished = false;
            flightPathRibbonVisible = true;
        }
        else
        {
            // no pattern, hide the flightpath
            flightPathRibbonVisible = false;
        }

        // update every time
        RefreshFlightPath();
    }

    /// <summary>
    /// Checked every frame after updates. It does nothing while there is no current step or a stall
    /// is in progress.
    /// </summary>
    void LateUpdate()
    {
        if (CurrentStep == null) return;

        // non cambiare step durante lo stallo
        if (isStallInProgress()) return;

        // landing precoce --- in realtà non succederà mai perché devo finire gli step dell'atterragio come da istruzioni
        if (CurrentStep.levelPhaseID > (int)Phases.STARTING && CurrentStep.levelPhaseID < (int)Phases.DEFUEL_OK)
        {
            // distruggo il messaggio e arrivo alla fine
            if (stepAtterraggio.isAccomplished())
            {
                // Only DEFUEL lies strictly between STARTING (0) and DEFUEL_OK (2). A landing in
                // that phase skips to a notice followed by the stopping and finish phases.
                Debug.Log("Atterraggio senza finire la parte precedente");
                CurrentStep.Stop();
                // A new list replaces Steps, so the inserted right-tank step is dropped along with
                // everything else. SetStep(0) then starts from the notice.
                Steps = new List<LevelStep>();
                Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m009_msg_landnofuel")));
                Steps.AddRange(stopping);
                Steps.AddRange(finish);
                SetStep(0);
            }
        }

        // finiti con la prema parte, infatti sono atterrato ma non era questo il caso
        if (CurrentStep.levelPhaseID == (int)Phases.STOPPING)
        {
            // Reaching STOPPING without a completed landing restarts from a notice followed by the
            // landing phase, not from takeoff as the log text says.
            if (!stepAtterraggio.isAccomplished())
            {
                Debug.Log("Riparto dal takeoff");
                CurrentStep.Stop();
                Steps = new List<LevelStep>();
                Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m009_msg_newland")));
                Steps.AddRange(atterragio);
                Steps.AddRange(stopping);
                Steps.AddRange(finish);
                SetStep(0);
            }
        }
    }

    protected override void LoadWeatherSet()
    {
        // Weather is fixed, with dynamic weather off: clear sky with no clouds, based 800 above
        // the airport elevation.
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear,
            RW_CloudType.None, RW_Main.Airport.Elevation + 800.0f, 0, 0), 0.0f);
    }
}
