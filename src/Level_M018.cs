/*
 * Scripts an engine-fire mission: after an intro, one engine is damaged and then exploded, and the
 * player handles the fire. On a four-engine aircraft a second engine follows the same pattern, and
 * the mission ends with landing and stopping. createLevelSteps picks engine indices by engine
 * count and builds the phases, keeping LevelStep_EngineBroked instances that are never queued and
 * are only polled by LateUpdate. LateUpdate cuts the current damage phase short when its
 * broken-engine check is not accomplished and jumps ahead to the rest of the mission.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M018 : Level_Mission
{
    public enum Phases
    {
        STARTING,
        ENGINE1_DAMAGE,
        ENGINE2_DAMAGE,
        END_ANTIFIRE,
        STOPPING,
        FINISH
    }

    LevelStep engine1Broked;
    LevelStep engine2Broked;

    LevelPhase starting = new LevelPhase((int)Phases.STARTING);
    LevelPhase engine1Damage = new LevelPhase((int)Phases.ENGINE1_DAMAGE);
    LevelPhase engine2Damage = new LevelPhase((int)Phases.ENGINE2_DAMAGE);
    LevelPhase endAntifire = new LevelPhase((int)Phases.END_ANTIFIRE);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    protected override void InstantiateControls()
    {
        base.InstantiateControls();
    }

    protected override void Awake()
    {
        phaseDescriptions.Add("STARTING");
        phaseDescriptions.Add("ENGINE_DAMAGE");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");
        base.Awake();
        // Throttle and speed are set after base.Awake in this mission.
        StartPotenza = 0.5f;
        StartSpeed = 100f;
    }

    protected override void createLevelSteps()
    {
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m018_msg_01")));
        starting.Add(new LevelStep_Wait(5.0f));

        // With four engines, index 3 burns first and then index 2. engineCode is the one-based
        // number passed to the messages, so index 3 becomes "4".
        if (ActiveAircraft.goEngineManager.engines.Length == 4)
        {
            int engineIndex = 3;
            string engineCode = (engineIndex + 1).ToString();
            // The engine is first damaged with factor 0.05 and explodes only after the message and
            // a 5-second wait.
            engine1Damage.Add(new LevelStep_DamageMotor(engineIndex, LevelStep_DamageMotor.DamageType.Damage, 0.05f));
            engine1Damage.Add(new LevelStep(TextMessageEntity.CreateLocalized("m018_msg_02",
                engineCode)));
            engine1Damage.Add(new LevelStep_Wait(5));
            engine1Damage.Add(new LevelStep_DamageMotor(engineIndex,
                LevelStep_DamageMotor.DamageType.Explode));
            engine1Damage.Add(new LevelStep_ELChangePanel(
                TextMessageEntity.CreateLocalized("m018_msg_03", false, engineCode),
                1, false));
            engine1Damage.Add(new LevelStep_EngineFire(
                TextMessageEntity.CreateLocalized("m018_msg_03", engineCode), engineIndex));
            // Not added to any phase, so it never runs as a queued step; LateUpdate only asks
            // whether it is accomplished.
            engine1Broked = new LevelStep_EngineBroked(engineIndex);

            // second engine
            engineIndex = 2;
            engineCode = (engineIndex + 1).ToString();
            engine2Damage.Add(new LevelStep_DamageMotor(engineIndex, LevelStep_DamageMotor.DamageType.Damage, 0.05f));
            engine2Damage.Add(new LevelStep(TextMessageEntity.CreateLocalized("m018_msg_04",
                engineCode)));
            engine2Damage.Add(new LevelStep(TextMessageEntity.CreateLocalized("m018_msg_05",
                engineCode)));
            engine2Damage.Add(new LevelStep_Wait(5));
            engine2Damage.Add(new LevelStep_DamageMotor(engineIndex,
                LevelStep_DamageMotor.DamageType.Explode));
            engine2Damage.Add(new LevelStep_EngineFire(
                TextMessageEntity.CreateLocalized("m018_msg_06"), engineIndex));
            engine2Broked = new LevelStep_EngineBroked(engineIndex);
        }
        else
        {
            int engineIndex = 1;
            string engineCode = (engineIndex + 1).ToString();
            // Any other engine count uses engine index 1 (code "2") with a damage factor of 0.1.
            // Its fire step gives "1_FireSwitch2" with "click0" as the tutorial target. In this
            // branch engine2Damage stays empty and engine2Broked stays null.
            engine1Damage.Add(new LevelStep_DamageMotor(engineIndex, LevelStep_DamageMotor.DamageType.Damage, 0.1f));
            engine1Damage.Add(new LevelStep(TextMessageEntity.CreateLocalized("m018_msg_02",
                engineCode)));
            engine1Damage.Add(new LevelStep_Wait(5));
            engine1Damage.Add(new LevelStep_DamageMotor(engineIndex,
                LevelStep_DamageMotor.DamageType.Explode));
            engine1Damage.Add(new LevelStep_ELChangePanel(
                TextMessageEntity.CreateLocalized("m018_msg_03", false, engineCode),
                1, false));
            engine1Damage.Add(new LevelStep_EngineFire(
                TextMessageEntity.CreateLocalized("m018_msg_03", engineCode), engineIndex,
                    "1_FireSwitch2", "click0" ));
            engine1Broked = new LevelStep_EngineBroked(engineIndex);
        }

        endAntifire.Add(new LevelStep_Wait(3.0f));
        endAntifire.Add(new LevelStep(TextMessageEntity.CreateLocalized("m018_msg_07")));

        stopping.Add(new LevelStep_ELLandingStopTutorial(
          TextMessageEntity.CreateLocalized("m018_msg_08"), RW_Main.Airport.Ident
          ));

        finish.Add(new LevelStep_Success(
            TextMessageEntity.CreateLocalized("m018_msg_09")));

        Steps.AddRange(starting);
        Steps.AddRange(engine1Damage);
        Steps.AddRange(engine2Damage);
        Steps.AddRange(endAntifire);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }

    void LateUpdate()
    {
        if (CurrentStep == null)
            return;
        if (isStallInProgress())
            return;

        // During ENGINE1_DAMAGE, an engine1Broked check that is not accomplished ends the phase at
        // once, and the queue restarts at index 0. If engine2Damage has any steps, the queue gets
        // the second engine's steps and the end-antifire steps. Otherwise it gets the antifire
        // message and a 3-second wait. Either way it ends with stopping and finish.
        if (!engine1Broked.isAccomplished() && (CurrentStep.levelPhaseID == (int)Phases.ENGINE1_DAMAGE))
        {
            CurrentStep.Stop();
            Steps.Clear();

            if (engine2Damage.Count > 0)
            {
                Steps.AddRange(engine2Damage);
                Steps.AddRange(endAntifire);
            }
            else
            {
                Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m018_msg_antifire")));
                Steps.Add(new LevelStep_Wait(3.0f));
            }
            Steps.AddRange(stopping);
            Steps.AddRange(finish);
            SetStep(0);
        }

        // The null check covers aircraft without four engines, where no second broken-engine step
        // exists. On four engines, the same rule skips from ENGINE2_DAMAGE to the antifire
        // message, a 3-second wait, stopping and finish.
        if (engine2Broked != null && !engine2Broked.isAccomplished() && CurrentStep.levelPhaseID == (int)Phases.ENGINE2_DAMAGE)
        {
            CurrentStep.Stop();
            Steps.Clear();
            Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m018_msg_antifire")));
            Steps.Add(new LevelStep_Wait(3.0f));
            Steps.AddRange(stopping);
            Steps.AddRange(finish);
            SetStep(0);
        }
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(
             RW_Main.TimeUtc,
             RW_WeatherType.Clear,
             RW_CloudType.Few,
             RW_Main.Airport.Elevation + 1500.0f,
             0, 0
             ), 0);
    }
}
