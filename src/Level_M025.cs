/*
 * Scripts a runway-change mission: the rworld/airplanes/A380 object is placed on the assigned
 * landing runway. After a LevelStep_ReachAirportRunwayDistance step with 800, the main event hides
 * the flight path ribbon, stops the landing check and calls ChangeRunway, which moves to the next
 * active landing runway and inserts go-around messages after the current step. The stopping phase
 * never ends on its own, and LateUpdate picks the success or the wrong-runway phase by whether the
 * assigned runway is among the busy ILS runways.
 */
using UnityEngine;

public class Level_M025 : Level_Mission
{
    public enum Phases
    {
        MAINEVENT,
        GOAROUND,
        STOPPING,
        FINISH_OK,
        FINISH_FAIL,
    }

    private LevelStep stopStep;
    private RW_ILS newRunway;

    private LevelPhase mainevent = new LevelPhase((int)Phases.MAINEVENT);
    private LevelPhase goAround = new LevelPhase((int)Phases.GOAROUND);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);

    private LevelPhase finishOk = new LevelPhase((int)Phases.FINISH_OK);
    private LevelPhase finishFail = new LevelPhase((int)Phases.FINISH_FAIL);

    protected override void Awake()
    {
        base.Awake();
        StartPotenza = 0.5f;
        StartSpeed = 150f;
        rightFuelStartQuantity = leftFuelStartQuantity = 0.9f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    public override void LoadWorldEnded()
    {
        base.LoadWorldEnded();
        // This runs when world loading ends, before ChangeRunway, so the object goes on the runway
        // assigned first.
        AddGameObjectOnRunway(RW_Main.Flight.AssignedLandingRunway, 750, 45, "rworld/airplanes/A380");
    }

    protected override void createLevelSteps()
    {
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m025_msg_01")));
        mainevent.Add(new LevelStep_Wait(4f));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m025_msg_02")));
        mainevent.Add(new LevelStep_ReachAirportRunwayDistance(null, 800, false));
        mainevent.Add(new LevelStep_Do(flightPathRibbon.Hide));
        mainevent.Add(new LevelStep_Do(takeoffAndLandingCheck.StopCheck));
        // The tower text is formatted here with the runway assigned at build time, before
        // ChangeRunway switches it.
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized(StringExt.Format(Localization.Get("com_warninglocked"), RW_Main.Flight.flightNumber, RW_Main.Flight.AssignedLandingRunway), TextMessageEntity.Character.Tower)));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m025_msg_03")));
        mainevent.Add(new LevelStep_Do(ChangeRunway));

        // STOPPING never ends by itself: LateUpdate polls stopStep and checks the runway first.
        stopStep = new LevelStep_ELLandingStopTutorial(null, RW_Main.Airport.Ident);
        stopping.Add(new LevelStep_NeverEnd());
        finishOk.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m025_msg_06")));
        finishFail.Add(new LevelStep(TextMessageEntity.CreateLocalized("m025_msg_wrong_runway")));
        finishFail.Add(new LevelStep_Do(delegate() { GameOver(Localization.Get("mission_fail_wrongrunway")); }));

        Steps.AddRange(mainevent);
        Steps.AddRange(stopping);
        Steps.AddRange(finishOk);

        base.createLevelSteps();
    }

    void ChangeRunway()
    {
        if (RW_Main.Airport.AirportDetail.ActiveLandingRunwayList.Count <= 1)
            Debug.Log("Level_M025: use actvity airport with > 1 landing runway!!");

        string oldRunway = RW_Main.Flight.AssignedLandingRunway;

        // This steps to the next active runway and wraps around. With 3 runways, index 2 becomes
        // (2+1)%3 = 0. With 1 runway it stays 0, so the runway does not change, and with none the
        // modulo divides by zero.
        RW_Main.Flight.landingRunwayIndex = (RW_Main.Flight.landingRunwayIndex + 1) % RW_Main.Airport.AirportDetail.ActiveLandingRunwayList.Count;

        string newRunwayIdent = RW_Main.Flight.AssignedLandingRunway;

        newRunway = GoAround(oldRunway, newRunwayIdent);

        goAround.Add(new LevelStep(TextMessageEntity.CreateLocalized( string.Format(Localization.Get("com_go_around"), RW_Main.Flight.flightNumber), TextMessageEntity.Character.Tower)));
        goAround.Add(new LevelStep(TextMessageEntity.CreateLocalized("m025_msg_04")));
        goAround.Add(new LevelStep_Wait(20f));
        goAround.Add(new LevelStep(TextMessageEntity.CreateLocalized( string.Format(Localization.Get("com_changerunway"), RW_Main.Flight.flightNumber, newRunway.runwayIdent), TextMessageEntity.Character.Tower)));
        goAround.Add(new LevelStep_Wait(1f));
        goAround.Add(new LevelStep(TextMessageEntity.CreateLocalized("m025_msg_05")));

        // The steps are inserted right after the step that called this method, so the go-around
        // messages play before STOPPING. goAround is not added to Steps anywhere else.
        Steps.InsertRange(CurrentStepIndex + 1, goAround);
    }

    private void LateUpdate()
    {
        // Unlike the other missions, this check is not held back while a GUI message is being
        // processed.
        if (CurrentStep == null)
            return;

        if (isStallInProgress())
            return; // stallo in corso no check

        switch ((Phases)CurrentStep.levelPhaseID)
        {
            case Phases.MAINEVENT:
            case Phases.GOAROUND:
            case Phases.STOPPING:
                if (stopStep.isAccomplished())
                {
                    CurrentStep.Stop();
                    Steps.Clear();

                    var runways = RW_ILS.AllILSs.FindAll(i => i.IsRunwayBusy);
                    // The mission ends OK only if the runway assigned at that moment is among the
                    // ILS runways reporting busy. Otherwise the failure phase shows its message
                    // and calls GameOver.
                    var finded = runways.Find(r => r.runwayIdent == RW_Main.Flight.AssignedLandingRunway) != null ? true : false;

                    if (finded)
                        Steps.AddRange(finishOk);
                    else
                        Steps.AddRange(finishFail);

                    SetStep(0);
                }
                break;
        }
    }

    override protected void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few, 1500, 0, 0), 0);
    }
}
