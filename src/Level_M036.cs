/*
 * Sets up a takeoff mission in which deflate damage is applied once the aircraft reaches 90% of
 * VR, and the player then flies a route back to the departure airport. Awake clears
 * hasTargetOnTakeoff and sets the phases and fuel. createLevelSteps builds six phases, and the
 * align phase calls ReAlignPath and ShowNewPath to rebuild the route from three fixed points.
 * speedStep is kept so that LateUpdate can cut past the remaining early steps once the speed
 * target is reached, restarting at the deflate phase. LoadWeatherSet fixes clear weather.
 */
using System.Collections.Generic;
using UnityEngine;

// Token: 0x020000CC RID: 204
public class Level_M036 : Level_Mission
{
	// Token: 0x0600069A RID: 1690 RVA: 0x0004A19C File Offset: 0x0004859C
	protected override void Awake()
	{
		// Set before base.Awake is called, unlike startView and the fuel, which are set after it.
		this.hasTargetOnTakeoff = false;
		this.phaseDescriptions.Add("INTRO");
		this.phaseDescriptions.Add("SPEED");
		this.phaseDescriptions.Add("DEFLATE");
		this.phaseDescriptions.Add("ALIGN");
		this.phaseDescriptions.Add("LAND");
		this.phaseDescriptions.Add("FINISH");
		base.Awake();
		this.startView = 0;
		// Both tanks start at 0.25.
		this.rightFuelStartQuantity = (this.leftFuelStartQuantity = 0.25f);
		this.ActiveAircraft.fuelManager.SetInitialQuantity(this.leftFuelStartQuantity, this.rightFuelStartQuantity);
	}

	// Token: 0x0600069B RID: 1691 RVA: 0x0004A26C File Offset: 0x0004866C
	protected override void createLevelSteps()
	{
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m036_msg_01")));
		// The display name falls back to the model ID when the PlayFab server is not initialized
		// or has no airplane entry for that ID.
		string text = this.AircraftModel.ID;
		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			AirplaneData airplane = ApplicationContext.current.serverPlayFab.datasets.GetAirplane(this.AircraftModel.ID);
			if (airplane != null)
			{
				text = airplane.AirplaneName;
			}
		}
		// The target is 90% of VR; for example, a VR of 40 gives 36. The step is kept in speedStep
		// for LateUpdate.
		this.speedStep = this.speed.Add(new LevelStep_ReachSpeed(TextMessageEntity.CreateLocalized("m036_msg_02", new string[]
		{
			text
		}), this.ActiveAircraft.VR * 0.9f));
		// Deflate damage is applied first, so the takeoff steps after it are flown with it.
		this.deflate.Add(new LevelStep_Damage("deflate", 0f, 1f, 1, 1, 1f, false));
		this.deflate.Add(new LevelStep_TakeOff(null, 1f, 10f));
		this.deflate.Add(new LevelStep(TextMessageEntity.CreateLocalized("m036_msg_03")));
		// A second takeoff step, with message 04 and the values 1200 and 300, follows the earlier
		// step that has no message and the values 1 and 10.
		this.deflate.Add(new LevelStep_TakeOff(TextMessageEntity.CreateLocalized("m036_msg_04"), 1200f, 300f));
		// ReAlignPath rebuilds the route before the align step checks against the next flight
		// point. ShowNewPath then rebuilds it again and sets the ribbon's visibility.
		this.align.Add(new LevelStep_Do(new LevelStep_Do.StepAction(this.ReAlignPath)));
		this.align.Add(new LevelStep_AlignNextFlightPoint(TextMessageEntity.CreateLocalized("m036_msg_05"), 4f));
		this.align.Add(new LevelStep_Do(new LevelStep_Do.StepAction(this.ShowNewPath)));
		this.align.Add(new LevelStep_ReachNextFlightPointDistance(TextMessageEntity.CreateLocalized("m036_msg_06"), 5000f, false));
		this.align.Add(new LevelStep(TextMessageEntity.CreateLocalized("m036_msg_07")));
		this.align.Add(new LevelStep(TextMessageEntity.CreateLocalized("m036_msg_08")));
		this.align.Add(new LevelStep(TextMessageEntity.CreateLocalized("m036_msg_09")));
		// Descend to 70 above airport elevation before the landing stop step.
		this.land.Add(new LevelStep_ReachAltitude(TextMessageEntity.CreateLocalized("m036_msg_10"), RW_Main.Airport.Elevation + 70f));
		this.land.Add(new LevelStep_ELLandingStopTutorial(null, RW_Main.Airport.Ident));
		this.finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m036_msg_11")));
		// Play order is intro, speed, deflate, align, land, finish; LateUpdate can replace it from
		// deflate onward.
		this.Steps.AddRange(this.intro);
		this.Steps.AddRange(this.speed);
		this.Steps.AddRange(this.deflate);
		this.Steps.AddRange(this.align);
		this.Steps.AddRange(this.land);
		this.Steps.AddRange(this.finish);
	}

	// Token: 0x0600069C RID: 1692 RVA: 0x0004A578 File Offset: 0x00048978
	private void ReAlignPath()
	{
		// Three waypoints. ShowNewPath builds the same list, so any change here must be matched
		// there.
		List<Vector3> locations = new List<Vector3>
		{
			new Vector3(-4000f, 700f, 2000f),
			new Vector3(-4000f, 600f, -4000f),
			new Vector3(0f, 500f, -4000f)
		};
		// The result is ignored here; only ShowNewPath acts on it.
		this.RecalculatePathForLanding(RW_Main.Flight.departureAirport, locations);
	}

	// Token: 0x0600069D RID: 1693 RVA: 0x0004A5E4 File Offset: 0x000489E4
	private void ShowNewPath()
	{
		List<Vector3> locations = new List<Vector3>
		{
			new Vector3(-4000f, 700f, 2000f),
			new Vector3(-4000f, 600f, -4000f),
			new Vector3(0f, 500f, -4000f)
		};
		// On success the ribbon is reset to not accomplished and shown, with
		// firstPointAfterTakeoff cleared. On failure it is hidden.
		if (this.RecalculatePathForLanding(RW_Main.Flight.departureAirport, locations))
		{
			this.firstPointAfterTakeoff = false;
			this.flightPathRibbon.accomplished = false;
			this.flightPathRibbonVisible = true;
		}
		else
		{
			this.flightPathRibbonVisible = false;
		}
		this.RefreshFlightPath();
	}

	// Token: 0x0600069E RID: 1694 RVA: 0x0004A670 File Offset: 0x00048A70
	private void LateUpdate()
	{
		// Does nothing without a current step or during a stall. Unlike M034 and M038, a GUI
		// message being processed does not hold this check back.
		if (this.CurrentStep == null)
		{
			return;
		}
		if (this.isStallInProgress())
		{
			return;
		}
		// 1 is INTRO's value here because Phases starts at 1. If speedStep is done while a phase-1
		// step is current, Steps is rebuilt from deflate to finish and play restarts at its first
		// step, the deflate damage.
		if (this.CurrentStep != null && this.CurrentStep.levelPhaseID == 1 && this.speedStep.isAccomplished())
		{
			this.CurrentStep.Stop();
			this.Steps.Clear();
			this.Steps.AddRange(this.deflate);
			this.Steps.AddRange(this.align);
			this.Steps.AddRange(this.land);
			this.Steps.AddRange(this.finish);
			this.SetStep(0);
		}
	}

	// Token: 0x0600069F RID: 1695 RVA: 0x0004A733 File Offset: 0x00048B33
	protected override void LoadWeatherSet()
	{
		// Clear weather with scattered cloud at airport elevation plus 2000, as in M035.
		RW_WeatherSet.DynamicWeather = false;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Scattered, RW_Main.Airport.Elevation + 2000f, 0f, 0f), 0f);
	}

	// Token: 0x040005FD RID: 1533
	private LevelStep speedStep;

	// Token: 0x040005FE RID: 1534
	private LevelPhase intro = new LevelPhase(Level_M036.Phases.INTRO);

	// Token: 0x040005FF RID: 1535
	private LevelPhase speed = new LevelPhase(Level_M036.Phases.SPEED);

	// Token: 0x04000600 RID: 1536
	private LevelPhase deflate = new LevelPhase(Level_M036.Phases.DEFLATE);

	// Token: 0x04000601 RID: 1537
	private LevelPhase align = new LevelPhase(Level_M036.Phases.ALIGN);

	// Token: 0x04000602 RID: 1538
	private LevelPhase land = new LevelPhase(Level_M036.Phases.LAND);

	// Token: 0x04000603 RID: 1539
	private LevelPhase finish = new LevelPhase(Level_M036.Phases.FINISH);

	// Token: 0x020000CD RID: 205
	public enum Phases
	{
		// Token: 0x04000605 RID: 1541
		INTRO = 1,
		// Token: 0x04000606 RID: 1542
		SPEED,
		/// <summary>
		/// Numbering continues from INTRO = 1 and SPEED = 2, so DEFLATE is 3, ALIGN 4, LAND 5 and
		/// FINISH 6.
		/// </summary>
		DEFLATE,
		ALIGN,
		LAND,
		FINISH
	}
}
