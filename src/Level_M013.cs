using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lesson with an "asm" damage applied after a short wait. It ends with the stop and finish.
/// </summary>
public class Level_M013 : Level_Mission
{
    public enum Phases
    {
        STARTING,
        STOPPING,
        FINISH
    }

    LevelPhase starting = new LevelPhase((int)Phases.STARTING);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);
    LevelStep stepAtterraggio;

    protected override void Awake()
    {
        // fa chiamare le funzioni virtuali di Level ---IMPORTANTE---
        base.Awake();

        // Start values are set after base.Awake() here.
        StartPotenza = 0.3f;
        StartSpeed = 80;
    }

    protected override void createLevelSteps()
    {
        Damage d = new Damage();
        d.numberOfAttemForRecovery = 10000; // tappo 7 allineamenti
        d.recoverableProbability = 0.0f;

        // info su prima accensione motori
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m013_msg_01")));
        // The 3 s wait keeps the damage from starting right after the first message.
        starting.Add(new LevelStep_Wait(3f)); 
        starting.Add(new LevelStep_Damage("asm", d));

        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m013_msg_02")));

        // attivo 4 panel
        starting.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m013_msg_03"), 4));
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m013_msg_04")));

        // info su vettore di fermata
        stepAtterraggio = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m013_msg_05"), RW_Main.Airport.Ident));

        // congratulazioni per la partecipazione
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m013_msg_06")));

        Steps.AddRange(starting);        
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        // fa chiamare le funzioni virtuali di Level_Mission ---IMPORTANTE NESSUNO STEP PIU AVANTI DI QUESTA CHIAMATA---
        base.createLevelSteps();
    }

    void LateUpdate()
    {
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) return;

        // non cambiare step durante lo stallo
        if (isStallInProgress()) return;

        // finiti con la prema parte, infatti sono atterrato ma non era questo il caso
        if (CurrentStep.levelPhaseID < (int)Phases.STOPPING)
        {
            // The remaining stopping steps are skipped; only the finish phase is kept.
            if (stepAtterraggio.isAccomplished())
            {
                CurrentStep.Stop();
                Steps.Clear();
                Steps.AddRange(finish);
                SetStep(0);
            }
        }   
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear,
        RW_CloudType.Few, RW_Main.Airport.Elevation + 1500.0f, 0, 0), 0.0f);
    }
}
