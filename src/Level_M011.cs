/*
 * Runs a short mission: between briefing messages, two sensor damage steps are applied, the second
 * one after switching to panel 5. The player then completes a landing stop and the success step.
 * With no LateUpdate override, the steps simply run through the list in order, and no phase
 * descriptions are added.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M011 : Level_Mission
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
        // Start power and speed are set before base.Awake here, so Level's virtual setup already
        // sees them.
        StartPotenza = 0.5f;
        StartSpeed = 80;

        // fa chiamare le funzioni virtuali di Level ---IMPORTANTE---
        base.Awake();
    }

    protected override void createLevelSteps()
    {
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m011_msg_01")));
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m011_msg_02")));
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m011_msg_03")));

        // The damage target is named by the ToString of an ASMotions value. Speed is damaged
        // before the fourth message; altitude is damaged only after the panel change.
        starting.Add(new LevelStep_Damage(ASMotions.sensorspeed.ToString(), 0, 1.0f, 1, 1, 1.0f, false));

        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m011_msg_04")));

        // attivo 5 panel
        starting.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m011_msg_05", false), 5, false));
        starting.Add(new LevelStep_Damage(ASMotions.sensoraltitude.ToString(), 0, 1.0f, 1, 1, 1.0f, false));

        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m011_msg_06")));

        // info su vettore di fermata
        stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m011_msg_07"), RW_Main.Airport.Ident));

        // congratulazioni per la partecipazione
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m011_msg_08")));

        // Steps run in the order appended: briefing and damage, then the landing stop, then
        // success.
        Steps.AddRange(starting);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        // fa chiamare le funzioni virtuali di Level_Mission ---IMPORTANTE NESSUNO STEP PIU AVANTI DI QUESTA CHIAMATA---
        base.createLevelSteps();
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        // Weather is fixed, with dynamic weather off: snow under overcast cloud, based 800 above
        // the airport elevation.
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Snow,
            RW_CloudType.Overcast, RW_Main.Airport.Elevation + 800.0f, 8, 90), 0.0f);
    }
}
