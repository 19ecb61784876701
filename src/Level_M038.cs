/*
 * Sets up a mission in which an aircraft model is placed on the assigned landing runway and the
 * tower reports the runway locked. Awake sets the phases, StartPotenza 0.15, startView 0 and the
 * fuel. LoadWorldEnded places the model once the world has loaded. createLevelSteps queues timed
 * messages, a wait for the next flight point and the tower call, then the landing stop and success
 * steps. LateUpdate jumps to the finish phase when landStep is accomplished early.
 */
using UnityEngine;

// Token: 0x020000C8 RID: 200
public class Level_M038 : Level_Mission
{
	// Token: 0x06000672 RID: 1650 RVA: 0x00049037 File Offset: 0x00047437
	protected override void Awake()
	{
		this.phaseDescriptions.Add("INTRO");
		this.phaseDescriptions.Add("MAINEVENT");
		this.phaseDescriptions.Add("LAND");
		this.phaseDescriptions.Add("FINISH");
		base.Awake();
		this.StartPotenza = 0.15f;
		this.startView = 0;
		this.rightFuelStartQuantity = (this.leftFuelStartQuantity = 0.25f);
		this.ActiveAircraft.fuelManager.SetInitialQuantity(this.leftFuelStartQuantity, this.rightFuelStartQuantity);
	}

	// Token: 0x06000673 RID: 1651 RVA: 0x000490DA File Offset: 0x000474DA
	public override void LoadWorldEnded()
	{
		// Base loading finishes first. Then a model from the rworld/airplanes resource path is
		// placed on the assigned landing runway, with 15 and 180 as its placement values.
		base.LoadWorldEnded();
		this.AddGameObjectOnRunway(RW_Main.Flight.AssignedLandingRunway, 15f, 180f, "rworld/airplanes/B747");
	}

	// Token: 0x06000674 RID: 1652 RVA: 0x00049100 File Offset: 0x00047500
	protected override void createLevelSteps()
	{
		// Message 01 takes the extra arguments 2 and true, unlike the other messages.
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m038_msg_01", 2f, true)));
		this.intro.Add(new LevelStep_Wait(5f));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m038_msg_02")));
		this.mainevent.Add(new LevelStep_Wait(5f));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m038_msg_03")));
		this.mainevent.Add(new LevelStep_Wait(5f));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m038_msg_04")));
		// Waits until within 3600 of the next flight point; the tower message follows.
		this.mainevent.Add(new LevelStep_ReachNextFlightPointDistance(null, 3600f));
		// The tower text is built from the localized com_runwaylocked format, with the flight
		// number and the assigned runway as its two format arguments in that order.
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized(string.Format(Localization.Get("com_runwaylocked"), RW_Main.Flight.flightNumber, RW_Main.Flight.AssignedLandingRunway), TextMessageEntity.Character.Tower)));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m038_msg_05")));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m038_msg_06")));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m038_msg_07")));
		this.mainevent.Add(new LevelStep_Wait(3f));
		// The player name falls back to "Unknown" unless the PlayFab server is initialized and the
		// name is non-empty. The name fills the landing message.
		string text = "Unknown";
		if (ApplicationContext.current.isServerPlayfabInitialized && !string.IsNullOrEmpty(ApplicationContext.current.serverPlayFab.playerData.prettyDisplayName))
		{
			text = ApplicationContext.current.serverPlayFab.playerData.prettyDisplayName;
		}
		// Kept so that LateUpdate can test it while an earlier step is current.
		this.landStep = this.land.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m038_msg_08", new string[]
		{
			text
		}), RW_Main.Airport.Ident));
		this.finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m038_msg_09")));
		this.Steps.AddRange(this.intro);
		this.Steps.AddRange(this.mainevent);
		this.Steps.AddRange(this.land);
		this.Steps.AddRange(this.finish);
	}

	// Token: 0x06000675 RID: 1653 RVA: 0x00049374 File Offset: 0x00047774
	private void LateUpdate()
	{
		// Held while there is no current step, a GUI message is being processed, or a stall is in
		// progress.
		if (this.CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
		{
			return;
		}
		if (this.isStallInProgress())
		{
			return;
		}
		// 3 is FINISH's value in Phases. From any other phase, an accomplished landStep clears
		// Steps down to the finish phase and restarts at its first step.
		if (this.CurrentStep != null && this.CurrentStep.levelPhaseID != 3 && this.landStep.isAccomplished())
		{
			this.CurrentStep.Stop();
			this.Steps.Clear();
			this.Steps.AddRange(this.finish);
			this.SetStep(0);
		}
	}

	// Token: 0x06000676 RID: 1654 RVA: 0x00049419 File Offset: 0x00047819
	protected override void LoadWeatherSet()
	{
		// Fog with few clouds at airport elevation plus 2000, with 10 and 120 as the last two
		// values.
		RW_WeatherSet.DynamicWeather = false;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Fog, RW_CloudType.Few, RW_Main.Airport.Elevation + 2000f, 10f, 120f), 0f);
	}

	// Token: 0x040005E5 RID: 1509
	private LevelStep nearStep;

	// Token: 0x040005E6 RID: 1510
	private LevelStep landStep;

	// Token: 0x040005E7 RID: 1511
	private LevelPhase intro = new LevelPhase(Level_M038.Phases.INTRO);

	// Token: 0x040005E8 RID: 1512
	private LevelPhase mainevent = new LevelPhase(Level_M038.Phases.MAINEVENT);

	// Token: 0x040005E9 RID: 1513
	private LevelPhase land = new LevelPhase(Level_M038.Phases.LAND);

	// Token: 0x040005EA RID: 1514
	private LevelPhase finish = new LevelPhase(Level_M038.Phases.FINISH);

	// Token: 0x020000C9 RID: 201
	public enum Phases
	{
		// Token: 0x040005EC RID: 1516
		INTRO,
		// Token: 0x040005ED RID: 1517
		MAINEVENT,
		// Token: 0x040005EE RID: 1518
		LAND,
		// Token: 0x040005EF RID: 1519
		FINISH
	}
}
