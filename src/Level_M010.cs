/*
 * Runs a landing lesson. After the briefing messages, temporary flight points bend the path toward
 * the ILS of the assigned runway, and a microburst weather step is triggered before the landing.
 * The steps of the four phases are appended to Steps in order. LateUpdate waits until no GUI
 * message is processing and no stall is in progress, then reads the landing step. An early landing
 * skips to stopping; reaching stopping without a landing restarts the landing phase.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M010 : Level_Mission
{
    public enum Phases
    {
        STARTING,
        ATTERRAGGIO,
        STOPPING,
        FINISH
    }

    LevelPhase starting = new LevelPhase((int)Phases.STARTING);
    LevelPhase atterraggio = new LevelPhase((int)Phases.ATTERRAGGIO);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);
    LevelStep stepAtterraggio;

    /// <summary>
    /// Template number handed to the microburst step.
    /// </summary>
    const int WeatherMicroburstTemplate = 1;
    /// <summary>
    /// Static predicate evaluated at Find time, so it matches against whatever runway is assigned
    /// when AddPathDeviation runs.
    /// </summary>
    static System.Predicate<RW_ILS> adr = (RW_ILS ils) => { return ils.runwayIdent == RW_Main.Flight.AssignedLandingRunway; };

    protected override void Awake()
    {
        phaseDescriptions.Add("STARTING");
        phaseDescriptions.Add("ATTERRAGGIO");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");

        StartPotenza = 0.5f;
        StartSpeed = 80;

        // Airport setup, start power and start speed are all set before base.Awake runs Level's
        // virtual setup.
        SetupForAirport("Tutorial 6", RW_Main.Airport.Ident);

        // fa chiamare le funzioni virtuali di Level ---IMPORTANTE---
        base.Awake();
    }

    protected override void createLevelSteps()
    {
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m010_msg_01")));
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m010_msg_02")));
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m010_msg_03")));

        // The path deviation is added to the flight path before the microburst step starts.
        starting.Add(new LevelStep_Do(AddPathDeviation));
        starting.Add(new LevelStep_WeatherMicroburst(null, WeatherMicroburstTemplate));

        // wait for finish the CMD message
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m010_msg_04", 2.5f, false)));

        // attivo vario
        starting.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m010_msg_04"), 5));
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m010_msg_05"), "5_02_ND_MaskAndInfo", "Evidence"));

        // atterraggio su RW in uso fino a stallo in prato
        stepAtterraggio = atterraggio.Add(new LevelStep_ELLandingAirbaseTutorial(TextMessageEntity.CreateLocalized("m010_msg_06"), RW_Main.Airport.Ident)); // fa attendere finchè nel prato

        // info su vettore di fermata
        stopping.Add(new LevelStep_InversoriTutorial(TextMessageEntity.CreateLocalized("m010_msg_07"), RW_Main.Airport.Ident));

        // congratulazioni per la partecipazione
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m010_msg_08")));

        Steps.AddRange(starting);
        Steps.AddRange(atterraggio);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        // fa chiamare le funzioni virtuali di Level_Mission ---IMPORTANTE NESSUNO STEP PIU AVANTI DI QUESTA CHIAMATA---
        base.createLevelSteps();
    }

    void LateUpdate()
    {
        // Nothing is checked while a GUI message is still processing, so Steps is never replaced
        // in the middle of a message.
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) return;

        // non cambiare step durante lo stallo
        if (isStallInProgress()) return;

        // landing precoce
        if (CurrentStep.levelPhaseID < (int)Phases.ATTERRAGGIO)
        {           
            // distruggo il messaggio e arrivo alla fine
            if (stepAtterraggio.isAccomplished())
            {
                // Only STARTING lies below ATTERRAGGIO. Clear empties the same list instance
                // before the stopping and finish phases are appended, and SetStep(0) starts
                // stopping.
                Debug.Log("Atterraggio anticipato");

                CurrentStep.Stop();
                Steps.Clear();
                Steps.AddRange(stopping);
                Steps.AddRange(finish);
                SetStep(0);
            }
        }

        // finiti con la prema parte, infatti sono atterrato ma non era questo il caso
        if (CurrentStep.levelPhaseID == (int)Phases.STOPPING)
        {
            if (!stepAtterraggio.isAccomplished())
            {
                // The restart begins with a notice and the landing phase, not with takeoff as the
                // log text says.
                Debug.Log("Riparto dal takeoff");
                
                CurrentStep.Stop();
                Steps.Clear();
                Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m010_msg_newland")));
                Steps.AddRange(atterraggio);
                Steps.AddRange(stopping);
                Steps.AddRange(finish);
                SetStep(0);
            }
        }
    }

    /// <summary>
    /// Builds temporary procedure points from the aircraft's position and the ILS of the assigned
    /// runway, splices them into the flight path, then selects the path's final point as the
    /// target.
    /// </summary>
    void AddPathDeviation()
    {
        List<RW_FlightPoint> fps = new List<RW_FlightPoint>();
        // The first point is the aircraft's current position, at its current world height.
        RW_FlightPoint fpCurrent = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(ActiveAircraft.transform.position));
        fpCurrent.Altitude = ActiveAircraft.transform.position.y;
        fpCurrent.IsProcedure = true;
        fps.Add(fpCurrent);

        // Without a matching ILS, only the current-position point is inserted.
        RW_ILS ils = RW_ILS.AllILSs.Find(adr);
        if (ils != null)
        {
            // The middle point lies 1200 units ahead of the aircraft and 80 to its left, 20 below
            // its altitude.
            Vector3 middlePosition = ActiveAircraft.transform.position + ActiveAircraft.transform.forward * 1200 + -ActiveAircraft.transform.right * 80;
            RW_FlightPoint fpMiddle = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(middlePosition)); // carico all'altezza attuale e poi scendiamo gradatamente
            fpMiddle.Altitude = ActiveAircraft.Altitude - 20.0f;
            fpMiddle.IsProcedure = true;
            fps.Add(fpMiddle);

            // The last point is (-1600, 0, -6500) in the ILS local frame, 300 above the ILS
            // height.
            RW_FlightPoint fpNext = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(ils.transform.TransformPoint(-1600, 0, -6500)));
            fpNext.Altitude = ils.transform.position.y + 300.0f;
            fpNext.IsProcedure = true;
            fps.Add(fpNext);
        }

        // inserisco punti di controllo temporanei
        RW_Main.Flight.FlightPath.InsertRange(RW_Main.Flight.FlightPath.Count - 1, fps);
        // The points were inserted before the last flight point, so a path of 3 points receives
        // them at index 2 and keeps its original final point last. This needs FlightPath to hold
        // at least one point.
        RefreshFlightPath();

        // mostro il target
        selectTarget(RW_Main.Flight.FlightPath.Count - 1);
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Storm,
                   RW_CloudType.Overcast, RW_Main.Airport.Elevation + 700.0f, 5.0f, 210.0f), 0.0f); // coperto, serve simulare anche perdita visibilità per problema ILS
    }
}
