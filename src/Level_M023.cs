/*
 * Scripts an electrical-fault mission: the main event shows messages and runs a LevelStep_Damage
 * step named eletricalfault, then leads into the stopping and success steps. Control panel 3
 * cannot be selected, and the panel index starts at 5. LateUpdate jumps to the success step if the
 * kept stopping step is accomplished while the list is still in MAINEVENT.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M023 : Level_Mission
{
    public enum Phases
    {
        MAINEVENT,
        STOPPING,
        FINISH,
    };

    private LevelStep stopStep;

    private LevelPhase mainevent = new LevelPhase((int)Phases.MAINEVENT);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    /// <summary>
    /// Only index 3 is refused, and every other index, out-of-range ones included, returns true.
    /// </summary>
    public override bool canSelectControlPanel(int index)
    {
        if (index == 3)
            return false;
        else
            return true;
    }

    protected override void InstantiateControls()
    {
        base.InstantiateControls();
        CurrentPanelIndex = 5;
    }

    protected override void Awake()
    {
        base.Awake();
        StartPotenza = 0.5f;
        StartSpeed = 150f;
        rightFuelStartQuantity = leftFuelStartQuantity = 0.6f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m023_msg_01")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m023_msg_02")));
        mainevent.Add(new LevelStep_Damage("eletricalfault", 0, 1, 1, 1, 1, false));
        mainevent.Add(new LevelStep_Wait(1f));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m023_msg_03")));
        mainevent.Add(new LevelStep_Wait(3f));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m023_msg_04")));
        mainevent.Add(new LevelStep_Wait(3f));

        // landing_base
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m023_msg_05"), RW_Main.Airport.Ident));
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m023_msg_06")));

        Steps.AddRange(mainevent);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }

    override protected void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Overcast, RW_Main.Airport.Elevation + 700, 3, 10), 0);
    }

    private void LateUpdate()
    {
        // No jump is checked while a GUI message is being processed or a stall is in progress.
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
            return;

        if (isStallInProgress())
            return; // stallo in corso no check

        switch ((Phases)CurrentStep.levelPhaseID)
        {
            case Phases.MAINEVENT:
                if (stopStep.isAccomplished())
                {
                    CurrentStep.Stop();
                    // Clearing and refilling with finish alone drops any MAINEVENT and STOPPING
                    // steps that are left, and SetStep(0) starts the success step.
                    Steps.Clear();
                    Steps.AddRange(finish);
                    SetStep(0);
                }
                break;
        }
    }
}
