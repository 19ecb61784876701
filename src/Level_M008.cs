using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lesson on the navigation display, runway alignment and landing. LateUpdate rebuilds the step
/// list when alignment is lost or the landing completes early.
/// </summary>
public class Level_M008 : Level_Mission
{
    public enum Phases
    {
        NAVDISPLAY,
        ALLINEAMENTO,
        ATTERRAGGIO,
        STOPPING,
        FINISH
    }

    /// <summary>
    /// Phase IDs come from the enum values, so the levelPhaseID comparisons in LateUpdate depend on
    /// this order: NAVDISPLAY &lt; ALLINEAMENTO &lt; ATTERRAGGIO &lt; STOPPING &lt; FINISH.
    /// </summary>
    LevelPhase navDidsplay = new LevelPhase((int)Phases.NAVDISPLAY);
    LevelPhase allineamento = new LevelPhase((int)Phases.ALLINEAMENTO);
    LevelPhase atterragio = new LevelPhase((int)Phases.ATTERRAGGIO);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);
    /// <summary>
    /// Kept as fields so LateUpdate can still poll them after Steps has been replaced.
    /// </summary>
    LevelStep stepAllineamento;
    LevelStep stepAtterraggio;

    protected override void InstantiateControls()
    {
        // spaziatore e info visibile
        base.InstantiateControls();

        // mostra pannelli
        Manager.instance.showPanelSelector(false, true);

    }

    protected override void Awake()
    {
        phaseDescriptions.Add("ALLINEAMENTO");
        phaseDescriptions.Add("ATTERRAGGIO");
        phaseDescriptions.Add("FINISH");

        // fa chiamare le funzioni virtuali di Level ---IMPORTANTE---
        base.Awake();

        StartPotenza = 0.3f;
        StartSpeed = 120;
    }

    protected override void createLevelSteps()
    {
        navDidsplay.Add(new LevelStep(TextMessageEntity.CreateLocalized("m008_msg_01")));

        // attivo 5 panel
        navDidsplay.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m008_msg_02"), 5, false));
        navDidsplay.Add(new LevelStep(TextMessageEntity.CreateLocalized("m008_msg_03"), "5_02_ND_MaskAndInfo", "Evidence"));

        // info su IND
        navDidsplay.Add(new LevelStep(TextMessageEntity.CreateLocalized("m008_msg_04"), "5_02_ND_MaskAndInfo", "Evidence"));
        navDidsplay.Add(new LevelStep(TextMessageEntity.CreateLocalized("m008_msg_05"), "5_02_ND_MaskAndInfo", "Evidence"));

        // info su WX
        navDidsplay.Add(new LevelStep(TextMessageEntity.CreateLocalized("m008_msg_06"), "5_02_ND_MaskAndInfo", "Evidence"));

        // info APT e target
        navDidsplay.Add(new LevelStep(TextMessageEntity.CreateLocalized("m008_msg_07"), "5_02_ND_MaskAndInfo", "Evidence"));
        navDidsplay.Add(new LevelStep(TextMessageEntity.CreateLocalized("m008_msg_08"), "5_02_ND_MaskAndInfo", "Evidence"));

        // info su HDG
        stepAllineamento = allineamento.Add(new LevelStep_ELAlignForLanding(TextMessageEntity.CreateLocalized("m008_msg_08"),
            new TextMessagePool(24.0f, new TextMessageEntity[]{ TextMessageEntity.CreateLocalized("m008_msg_align_sol1") }))); // allinearsi per tot sec
        allineamento.Add(new LevelStep(TextMessageEntity.CreateLocalized("m008_msg_09"))); // insistere sull'allineamento

        // info su VD
        atterragio.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m008_msg_10"), 2, false));
        atterragio.Add(new LevelStep_GearDown(TextMessageEntity.CreateLocalized("m008_msg_11"), true));

        // info su atterragio normale (come da M007)
        string userName = "Guest";
        if (ApplicationContext.current.isServerPlayfabInitialized && !string.IsNullOrEmpty(ApplicationContext.current.serverPlayFab.playerData.prettyDisplayName))
            userName = ApplicationContext.current.serverPlayFab.playerData.prettyDisplayName;

        stepAtterraggio = atterragio.Add(new LevelStep_ELLandingAirbaseTutorial(TextMessageEntity.CreateLocalized("m008_msg_12", userName), RW_Main.Airport.Ident)); // attendere finchè nel prato

        // info su vettore di fermata
        stopping.Add(new LevelStep_ELLandingStopTutorial(null, RW_Main.Airport.Ident));

        // congratulazioni per la partecipazione
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m008_msg_13")));

        // Phases are appended in enum order, so step order and levelPhaseID rise together.
        Steps.AddRange(navDidsplay);
        Steps.AddRange(allineamento);
        Steps.AddRange(atterragio);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        // fa chiamare le funzioni virtuali di Level_Mission ---IMPORTANTE NESSUNO STEP PIU AVANTI DI QUESTA CHIAMATA---
        base.createLevelSteps();
    }

    void LateUpdate()
    {
        // Nothing is rebuilt while a GUI message is being shown.
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) return;

        // non cambiare step durante lo stallo
        if (isStallInProgress()) return;

        // riparto dall'allineamento
        if (CurrentStep.levelPhaseID > (int)Phases.ALLINEAMENTO)
        {
            // Past the alignment phase, a lost alignment restarts the lesson. The rebuilt list
            // holds the alignment, landing, stopping and finish phases.
            if (!stepAllineamento.isAccomplished())
            {
                CurrentStep.Stop();
                Steps = new List<LevelStep>();
                // The message is set on the shared step object, so the new text also stays for any
                // later pass through this step.
                stepAllineamento.message = TextMessageEntity.CreateLocalized("msg_mss_02_align_new");
                Steps.AddRange(allineamento);
                Steps.AddRange(atterragio);
                Steps.AddRange(stopping);
                Steps.AddRange(finish);
                // The rebuilt list always starts from its first step.
                SetStep(0);
            }
        }

        // landing precoce
        if (CurrentStep.levelPhaseID < (int)Phases.STOPPING)
        {
            // distruggo il messaggio e arrivo alla fine
            if (stepAtterraggio.isAccomplished())
            {
                // Before the stopping phase, an accomplished landing step drops every remaining
                // step and jumps to stopping and finish.
                CurrentStep.Stop();
                Steps = new List<LevelStep>();
                Steps.AddRange(stopping);
                Steps.AddRange(finish);
                SetStep(0);
            }
        }
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        // Dynamic weather is switched off first. This lesson uses clear sky with few clouds whose
        // base is 1500 above the airport elevation.
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear,
            RW_CloudType.Few, RW_Main.Airport.Elevation + 1500.0f, 0, 0), 0.0f);
    }
}
