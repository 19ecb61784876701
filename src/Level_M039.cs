// Token: 0x020000C2 RID: 194
public class Level_M039 : Level_Mission
{
	// Token: 0x0600064E RID: 1614 RVA: 0x000482E1 File Offset: 0x000466E1
	protected override void Awake()
	{
		// Descriptions for the three phases that are added to Steps at the start.
		this.phaseDescriptions.Add("INTRO");
		this.phaseDescriptions.Add("LAND");
		this.phaseDescriptions.Add("FINISH");
		base.Awake();
		this.startView = 0;
		this.StartPotenza = 0.6f;
		// Both tanks start at 0.25, passed on after base.Awake.
		this.rightFuelStartQuantity = (this.leftFuelStartQuantity = 0.25f);
		this.ActiveAircraft.fuelManager.SetInitialQuantity(this.leftFuelStartQuantity, this.rightFuelStartQuantity);
	}

	// Token: 0x0600064F RID: 1615 RVA: 0x00048370 File Offset: 0x00046770
	protected override void createLevelSteps()
	{
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m039_msg_01")));
		// Severe icing is started early in the intro, before the explanatory messages.
		this.intro.Add(new LevelStep_WeatherIceSevere(null));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m039_msg_02")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m039_msg_03")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m039_msg_04")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m039_msg_05")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m039_msg_06")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m039_msg_07")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m039_msg_08")));
		// This step is built but put in no phase, so it never runs as a step; LateUpdate only
		// polls it for the low speed alarm.
		this.warningLowSpeed = new LevelStep_WaitFail(null, GUI_Alarm_Manager.ALR_LOWSPEED);
		// Kept so LateUpdate can jump to the finish when landing is done during the intro.
		this.landStep = this.land.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m039_msg_09"), RW_Main.Airport.Ident));
		this.finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m039_msg_10")));
		// antiIceHelp is built here but left out of Steps. LateUpdate inserts it, at most once,
		// when the low speed alarm fires.
		this.antiIceHelp.Add(new LevelStep(TextMessageEntity.CreateLocalized("m039_msg_noantiice_01", 3f)));
		this.antiIceHelp.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m039_msg_noantiice_02"), 4, false));
		this.antiIceHelp.Add(new LevelStep_AntiIce_Ok(TextMessageEntity.CreateLocalized("m039_msg_noantiice_02"), "4_AntiICE", "click0", null));
		// Initial play order is intro, land, finish.
		this.Steps.AddRange(this.intro);
		this.Steps.AddRange(this.land);
		this.Steps.AddRange(this.finish);
	}

	// Token: 0x06000650 RID: 1616 RVA: 0x000485D0 File Offset: 0x000469D0
	private void LateUpdate()
	{
		// Skipped when there is no current step or a stall is in progress.
		if (this.CurrentStep == null)
		{
			return;
		}
		if (this.isStallInProgress())
		{
			return;
		}
		// Applies only from INTRO (value 0). A finished landStep drops the remaining steps and
		// restarts at the finish phase.
		if (this.CurrentStep.levelPhaseID == 0 && this.landStep.isAccomplished())
		{
			this.CurrentStep.Stop();
			this.Steps.Clear();
			this.Steps.AddRange(this.finish);
			this.SetStep(0);
		}
		// Fires at most once, guarded by warningLowSpeedTriggered, and only while the current
		// phase ID is 0 or 1 (INTRO or LAND).
		if (!this.warningLowSpeedTriggered && this.CurrentStep.levelPhaseID <= 1 && this.warningLowSpeed.isAccomplished())
		{
			UnityEngine.Debug.Log("warningLowSpeedTriggered");
			this.CurrentStep.Stop();
			// The help steps go in at the current index, pushing the interrupted step after them.
			// For example, at index 4 the three help steps fill 4 to 6 and the stopped step moves
			// to 7. SetStep then starts the first help step.
			this.Steps.InsertRange(this.CurrentStepIndex, this.antiIceHelp);
			this.SetStep(this.CurrentStepIndex);
			// Set after the insertion so that later frames skip this block.
			this.warningLowSpeedTriggered = true;
		}
	}

	// Token: 0x06000651 RID: 1617 RVA: 0x0004874F File Offset: 0x00046B4F
	protected override void LoadWeatherSet()
	{
		// Snow with few clouds at airport elevation plus 2000, with 18 and 40 as the last two
		// values.
		RW_WeatherSet.DynamicWeather = false;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Snow, RW_CloudType.Few, RW_Main.Airport.Elevation + 2000f, 18f, 40f), 0f);
	}

	// Token: 0x040005B2 RID: 1458
	private LevelStep landStep;

	// Token: 0x040005B3 RID: 1459
	private LevelStep warningLowSpeed;

	// Token: 0x040005B4 RID: 1460
	private bool warningLowSpeedTriggered;

	// Token: 0x040005B5 RID: 1461
	private LevelPhase intro = new LevelPhase(Level_M039.Phases.INTRO);

	// Token: 0x040005B6 RID: 1462
	private LevelPhase antiIceHelp = new LevelPhase(Level_M039.Phases.ANTIICE);

	// Token: 0x040005B7 RID: 1463
	private LevelPhase land = new LevelPhase(Level_M039.Phases.LAND);

	// Token: 0x040005B8 RID: 1464
	private LevelPhase finish = new LevelPhase(Level_M039.Phases.FINISH);

	// Token: 0x020000C3 RID: 195
	public enum Phases
	{
		// Token: 0x040005BA RID: 1466
		INTRO,
		// Token: 0x040005BB RID: 1467
		LAND,
		// Token: 0x040005BC RID: 1468
		ANTIICE,
		// Token: 0x040005BD RID: 1469
		FINISH
	}
}
