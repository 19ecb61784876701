using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Engine-restart lesson. Both engines stop, then the player starts the APU and restarts all
/// engines before the stop.
/// </summary>
public class Level_M012 : Level_Mission
{
    public enum Phases
    {
        STARTING,
        APU,
        ENGINE,
        STOPPING,
        FINISH
    }

    LevelPhase starting = new LevelPhase((int)Phases.STARTING);
    LevelPhase apu = new LevelPhase((int)Phases.APU);
    LevelPhase engine = new LevelPhase((int)Phases.ENGINE);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);
    LevelStep stepAtterraggio;

    protected override void Awake()
    {
        StartPotenza = 0.5f;
        StartSpeed = 80;

        // fa chiamare le funzioni virtuali di Level ---IMPORTANTE---
        base.Awake();
    }

    protected override void createLevelSteps()
    {
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m012_msg_01")));

        // The 8 s wait runs before both engines are stopped.
        apu.Add(new LevelStep_Wait(8.0f));
        // Engine 1 is stopped before engine 0.
        apu.Add(new LevelStep_DamageMotor(1, LevelStep_DamageMotor.DamageType.Stop, 0)); // spengo motori
        apu.Add(new LevelStep_DamageMotor(0, LevelStep_DamageMotor.DamageType.Stop, 0));
        apu.Add(new LevelStep(TextMessageEntity.CreateLocalized("m012_msg_02", 4.0f)));

        // attivo 4 panel
        apu.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m012_msg_03"), 4));

        // The APU step works through the "4_APU" element.
        apu.Add(new LevelStep_ApuOn(TextMessageEntity.CreateLocalized("m012_msg_04", false), "4_APU", "click0"));

        engine.Add(new LevelStep(TextMessageEntity.CreateLocalized("m012_msg_05")));
        engine.Add(new LevelStep_EngineStartAll(TextMessageEntity.CreateLocalized("m012_msg_06"), false, true));
        engine.Add(new LevelStep_Wait(3.0f));

        // atterraggio su RW in uso fino a stallo in prato
        stepAtterraggio = new LevelStep_ELLandingAirbaseTutorial(null, RW_Main.Airport.Ident); // fa attendere finchè nel prato

        // info su vettore di fermata
        stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m012_msg_07"), RW_Main.Airport.Ident));

        // congratulazioni per la partecipazione
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m012_msg_08")));

        Steps.AddRange(starting);
        Steps.AddRange(apu);
        Steps.AddRange(engine);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        // fa chiamare le funzioni virtuali di Level_Mission ---IMPORTANTE NESSUNO STEP PIU AVANTI DI QUESTA CHIAMATA---
        base.createLevelSteps();
    }

    void LateUpdate()
    {
        if (CurrentStep == null) return;

        // non cambiare step durante lo stallo
        if (isStallInProgress()) return;

        // distruggo il messaggio e arrivo alla fine
        if (stepAtterraggio.isAccomplished() && CurrentStep.levelPhaseID < (int)Phases.STOPPING)
        {
            CurrentStep.Stop();
            Steps.Clear();
            Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m012_msg_no_engine")));
            SetStep(0);
        }
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear,
            RW_CloudType.Scattered, RW_Main.Airport.Elevation + 800.0f, 1, 90), 0.0f);
    }
}
