/*
 * Sets up a landing-stop mission in fog. Awake fills the phase descriptions and gives each tank a
 * quarter of fuel. LoadWeatherSet picks the fog cloud level from the exam license skill.
 * createLevelSteps queues the main-event messages, the stop step and the success step into Steps
 * in that order. The stop step is kept in stopStep, and LateUpdate polls it each frame: if it is
 * accomplished while a main-event step is still current, the remaining steps are dropped and only
 * the finish phase plays.
 */
using System.Collections.Generic;
using UnityEngine;

// Token: 0x020000CE RID: 206
public class Level_M034 : Level_Mission
{
	// Token: 0x060006B6 RID: 1718 RVA: 0x0004B8EC File Offset: 0x00049CEC
	protected override void Awake()
	{
		// One description per Phases member, in the same order as the enum.
		this.phaseDescriptions.Add("MAINEVENT");
		this.phaseDescriptions.Add("STOPPING");
		this.phaseDescriptions.Add("FINISH");
		base.Awake();
		RenderSettings.fogDensity = 0.002f;
		// The chained assignment gives both tanks 0.25. The next call hands that same pair to the
		// fuel manager once base.Awake has run.
		this.rightFuelStartQuantity = (this.leftFuelStartQuantity = 0.25f);
		this.ActiveAircraft.fuelManager.SetInitialQuantity(this.leftFuelStartQuantity, this.rightFuelStartQuantity);
		this.StartPotenza = 0.5f;
	}

	// Token: 0x060006B7 RID: 1719 RVA: 0x0004B96F File Offset: 0x00049D6F
	protected override void LoadWeatherSet()
	{
		// Weather is fixed for the mission instead of changing over time.
		RW_WeatherSet.DynamicWeather = false;
		// Index into weatherFogLevel. Without an exam license it stays 1, which picks Broken.
		int fogLevel = 1;
		if (RW_Main.Activity.ExamLicense != null)
		{
			// Skill level is shifted down by one and clamped to the array. Level 1 gives Scattered
			// and level 3 gives Overcast. Level 5 (4 after the shift) is clamped to 2, Overcast
			// again, and level 0 becomes -1 and is clamped to 0.
			fogLevel = RW_Main.Activity.ExamLicense.Skill.Level - 1;
			fogLevel = Mathf.Clamp(fogLevel, 0, this.weatherFogLevel.Length - 1);
		}
		// The fourth argument is a fixed 500 here, where the other missions pass airport elevation
		// plus 2000.
		RW_Weather weather = new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Fog, this.weatherFogLevel[fogLevel], 500f, 0f, 0f);
		RW_WeatherSet.instance.LoadWeather(weather, 0f);
	}

	// Token: 0x060006B8 RID: 1720 RVA: 0x0004B9B0 File Offset: 0x00049DB0
	protected override void createLevelSteps()
	{
		this.mainevent.Add(new LevelStep_Wait(2f));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m034_msg_01")));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m034_msg_02")));
		this.mainevent.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m034_msg_03", false), 5, false));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m034_msg_04")));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m034_msg_05")));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m034_msg_06")));
		// VRef is divided by 0.514444, the metres per second in one knot, and then cut to an
		// integer. For example, a VRef of 30.87 gives 60.006 and the message shows 60.
		string value = ((int)(this.ActiveAircraft.VRef / 0.514444f)).ToString();
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m034_msg_07", new string[]
		{
			value
		})));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m034_msg_08")));
		// Add returns the step, which is kept so LateUpdate can check it directly while earlier
		// steps are still current.
		this.stopStep = this.stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m034_msg_09"), RW_Main.Airport.Ident, null, null, null));
		this.finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m034_msg_10")));
		// Phases are appended in play order; LateUpdate may later replace this list.
		this.Steps.AddRange(this.mainevent);
		this.Steps.AddRange(this.stopping);
		this.Steps.AddRange(this.finish);
	}

	// Token: 0x060006B9 RID: 1721 RVA: 0x0004BB3C File Offset: 0x00049F3C
	private void LateUpdate()
	{
		// Nothing is checked while there is no current step, a GUI message is still being
		// processed, or a stall is in progress.
		if (this.CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
		{
			return;
		}
		if (this.isStallInProgress())
		{
			return;
		}
		// Phase ID 0 is MAINEVENT's value in Phases. If the stop step is already done during the
		// main event, the current step is stopped, Steps is rebuilt from the finish phase alone
		// and play restarts at its first step.
		if (this.CurrentStep.levelPhaseID == 0 && this.stopStep.isAccomplished())
		{
			this.CurrentStep.Stop();
			this.Steps.Clear();
			this.Steps.AddRange(this.finish);
			this.SetStep(0);
		}
	}

	// Token: 0x04000607 RID: 1543
	private LevelStep stopStep;

	// Token: 0x04000608 RID: 1544
	private LevelPhase mainevent = new LevelPhase(Level_M034.Phases.MAINEVENT);

	// Token: 0x04000609 RID: 1545
	private LevelPhase stopping = new LevelPhase(Level_M034.Phases.STOPPING);

	// Token: 0x0400060A RID: 1546
	private LevelPhase finish = new LevelPhase(Level_M034.Phases.FINISH);

	// Token: 0x0400060B RID: 1547
	private RW_CloudType[] weatherFogLevel = new RW_CloudType[]
	{
		RW_CloudType.Scattered,
		RW_CloudType.Broken,
		RW_CloudType.Overcast
	};

	// Token: 0x020000CF RID: 207
	public enum Phases
	{
		// Token: 0x0400060D RID: 1549
		MAINEVENT,
		// Token: 0x0400060E RID: 1550
		STOPPING,
		// Token: 0x0400060F RID: 1551
		FINISH
	}
}
