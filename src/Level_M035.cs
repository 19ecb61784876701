/*
 * Sets up a mission that damages the rudder after a timed intro and then asks for a landing stop.
 * Awake fills the phase descriptions and fuel. createLevelSteps builds the intro, main-event, land
 * and finish phases and appends them to Steps in that order. LoadWeatherSet fixes clear weather.
 * The class adds no LateUpdate of its own, so nothing here reorders Steps once they are built.
 */
using UnityEngine;

// Token: 0x020000CA RID: 202
public class Level_M035 : Level_Mission
{
	// Token: 0x06000696 RID: 1686 RVA: 0x00049E95 File Offset: 0x00048295
	protected override void Awake()
	{
		// One description per phase, in enum order.
		this.phaseDescriptions.Add("INTRO");
		this.phaseDescriptions.Add("MAINEVENT");
		this.phaseDescriptions.Add("STOPPING");
		this.phaseDescriptions.Add("FINISH");
		base.Awake();
		this.StartPotenza = 0.5f;
		// A quarter in each tank, passed to the fuel manager once base.Awake has run.
		this.rightFuelStartQuantity = (this.leftFuelStartQuantity = 0.25f);
		this.ActiveAircraft.fuelManager.SetInitialQuantity(this.leftFuelStartQuantity, this.rightFuelStartQuantity);
	}

	// Token: 0x06000697 RID: 1687 RVA: 0x00049EC8 File Offset: 0x000482C8
	protected override void createLevelSteps()
	{
		// The intro is timed: a 10 second wait, message 01, 5 seconds, message 02, then 5 more
		// seconds before the damage.
		this.intro.Add(new LevelStep_Wait(10f));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m035_msg_01")));
		this.intro.Add(new LevelStep_Wait(5f));
		this.intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m035_msg_02")));
		this.intro.Add(new LevelStep_Wait(5f));
		// The damage step is first in the main event, so every message in that phase comes after
		// it.
		this.mainevent.Add(new LevelStep_Damage("rudder", -0.7f, 1f, 1, 1, 1f, false));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m035_msg_03")));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m035_msg_04")));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m035_msg_05")));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m035_msg_06")));
		this.mainevent.Add(new LevelStep_Wait(2f));
		this.mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m035_msg_07")));
		this.land.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m035_msg_08"), RW_Main.Airport.Ident));
		// Falls back to "Unknown" unless the PlayFab server is initialized and the player's
		// display name is non-empty. The name fills the success message.
		string text = "Unknown";
		if (ApplicationContext.current.isServerPlayfabInitialized && !string.IsNullOrEmpty(ApplicationContext.current.serverPlayFab.playerData.prettyDisplayName))
		{
			text = ApplicationContext.current.serverPlayFab.playerData.prettyDisplayName;
		}
		this.finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m035_msg_09", new string[]
		{
			text
		})));
		// Play order is intro, main event, land, finish.
		this.Steps.AddRange(this.intro);
		this.Steps.AddRange(this.mainevent);
		this.Steps.AddRange(this.land);
		this.Steps.AddRange(this.finish);
	}

	// Token: 0x06000698 RID: 1688 RVA: 0x0004A120 File Offset: 0x00048520
	protected override void LoadWeatherSet()
	{
		// Fixed clear weather with scattered cloud, passing airport elevation plus 2000 as the
		// fourth argument.
		RW_WeatherSet.DynamicWeather = false;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Scattered, RW_Main.Airport.Elevation + 2000f, 0f, 0f), 0f);
	}

	// Token: 0x040005F4 RID: 1524
	private LevelPhase intro = new LevelPhase(Level_M035.Phases.INTRO);

	// Token: 0x040005F5 RID: 1525
	private LevelPhase mainevent = new LevelPhase(Level_M035.Phases.MAINEVENT);

	// Token: 0x040005F6 RID: 1526
	private LevelPhase land = new LevelPhase(Level_M035.Phases.LAND);

	// Token: 0x040005F7 RID: 1527
	private LevelPhase finish = new LevelPhase(Level_M035.Phases.FINISH);

	// Token: 0x020000CB RID: 203
	public enum Phases
	{
		// Token: 0x040005F9 RID: 1529
		INTRO,
		// Token: 0x040005FA RID: 1530
		MAINEVENT,
		// Token: 0x040005FB RID: 1531
		LAND,
		// Token: 0x040005FC RID: 1532
		FINISH
	}
}
