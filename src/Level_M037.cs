/*
 * Sets up a landing mission in fog, with radar damage and a hidden flight-path ribbon. Awake turns
 * the ribbon off from the start. createLevelSteps builds the intro, near, land and finish phases
 * and keeps the fly-to and landing steps in nearStep and landStep. LateUpdate polls both of these
 * to skip ahead when either is accomplished early. LoadWeatherSet fixes fog for the whole mission.
 */
using UnityEngine;

// Token: 0x020000C6 RID: 198
public class Level_M037 : Level_Mission
{
	// Token: 0x0600066D RID: 1645 RVA: 0x00048C8E File Offset: 0x0004708E
	protected override void Awake()
	{
		this.phaseDescriptions.Add("INTRO");
		this.phaseDescriptions.Add("NEAR");
		this.phaseDescriptions.Add("LAND");
		this.phaseDescriptions.Add("FINISH");
		base.Awake();
		this.startView = 0;
		this.rightFuelStartQuantity = (this.leftFuelStartQuantity = 0.25f);
		this.ActiveAircraft.fuelManager.SetInitialQuantity(this.leftFuelStartQuantity, this.rightFuelStartQuantity);
		// Ribbon visibility is switched off and refreshed after base.Awake; the intro later also
		// calls Hide on the ribbon directly.
		this.flightPathRibbonVisible = false;
		this.RefreshFlightPath();
	}

	// Token: 0x0600066E RID: 1646 RVA: 0x00048D1C File Offset: 0x0004711C
	protected override void createLevelSteps()
	{
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m037_msg_01")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m037_msg_02")));
		// Radar damage comes before the ribbon is hidden and before the remaining intro messages.
		this.intro.Add(new LevelStep_Damage("radar", 0f, 1f, 1, 1, 1f, false));
		this.intro.Add(new LevelStep_Do(delegate()
		{
			this.flightPathRibbon.Hide();
		}));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m037_msg_03")));
		this.intro.Add(new LevelStep_Wait(2f));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m037_msg_04")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m037_msg_05")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m037_msg_06")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m037_msg_07")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m037_msg_08")));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m037_msg_09")));
		// FlyTo the airport with a distance of 3000. The step is kept for LateUpdate, which may
		// jump past it.
		this.nearStep = this.near.Add(new LevelStep_FlyTo(null, RW_Main.Airport, 3000f));
		this.landStep = this.land.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m037_msg_10"), RW_Main.Airport.Ident));
		this.finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m037_msg_11")));
		this.Steps.AddRange(this.intro);
		this.Steps.AddRange(this.near);
		this.Steps.AddRange(this.land);
		this.Steps.AddRange(this.finish);
	}

	// Token: 0x0600066F RID: 1647 RVA: 0x00048F24 File Offset: 0x00047324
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
		// Applies only from INTRO (value 0). If nearStep is already done, the intro is dropped and
		// play restarts at the landing step.
		if (this.CurrentStep.levelPhaseID < 1 && this.nearStep.isAccomplished())
		{
			this.CurrentStep.Stop();
			this.Steps.Clear();
			this.Steps.AddRange(this.land);
			this.Steps.AddRange(this.finish);
			this.SetStep(0);
		}
		// CurrentStep is read again here, after the block above may have called SetStep. From
		// INTRO or NEAR (values below 2), a finished landStep drops everything but the finish
		// phase.
		if (this.CurrentStep.levelPhaseID < 2 && this.landStep.isAccomplished())
		{
			this.CurrentStep.Stop();
			this.Steps.Clear();
			this.Steps.AddRange(this.finish);
			this.SetStep(0);
		}
	}

	// Token: 0x06000670 RID: 1648 RVA: 0x00048FE7 File Offset: 0x000473E7
	protected override void LoadWeatherSet()
	{
		// Fog with few clouds at airport elevation plus 2000, with 5 and 180 as the last two
		// values.
		RW_WeatherSet.DynamicWeather = false;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Fog, RW_CloudType.Few, RW_Main.Airport.Elevation + 2000f, 5f, 180f), 0f);
	}

	// Token: 0x040005D9 RID: 1497
	private LevelStep landStep;

	// Token: 0x040005DA RID: 1498
	private LevelStep nearStep;

	// Token: 0x040005DB RID: 1499
	private LevelPhase intro = new LevelPhase(Level_M037.Phases.INTRO);

	// Token: 0x040005DC RID: 1500
	private LevelPhase near = new LevelPhase(Level_M037.Phases.NEAR);

	// Token: 0x040005DD RID: 1501
	private LevelPhase land = new LevelPhase(Level_M037.Phases.LAND);

	// Token: 0x040005DE RID: 1502
	private LevelPhase finish = new LevelPhase(Level_M037.Phases.FINISH);

	// Token: 0x020000C7 RID: 199
	public enum Phases
	{
		// Token: 0x040005E0 RID: 1504
		INTRO,
		// Token: 0x040005E1 RID: 1505
		NEAR,
		// Token: 0x040005E2 RID: 1506
		LAND,
		// Token: 0x040005E3 RID: 1507
		FINISH
	}
}
