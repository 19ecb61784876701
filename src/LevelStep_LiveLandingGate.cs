/*
 * Live-flight landing step whose Update repeats the work of LevelStep_LiveLanding. That work is
 * marking the runway busy near the end of the flight path ribbon, storing a one-time touchdown
 * grade in StatsLanding, and hiding the skip button within 30000 of the arrival airport.
 * Completion depends on damage. With a damage emergency the step ends at ATTERRATOFERMO and flags
 * DamageEmergency on the level. Otherwise it ends only at PARCHEGGIATO. Both cases require the
 * arrival airport.
 */
using System.Linq;
using UnityEngine;

public class LevelStep_LiveLandingGate : LevelStep
{

    private float verticalSpeed;

    private RW_ILS ils;

    private Level_Live level;

    private bool skipEnabled = true;

    public LevelStep_LiveLandingGate()
    {
    }

    public LevelStep_LiveLandingGate(TextMessageEntity message)
        : base(message)
    {
    }

    public override void Init()
    {
        base.Init();
        // The cast yields null on levels that are not Level_Live, and a null level disables the
        // ILS block below.
        this.level = (Level.ActiveLevel as Level_Live);
    }

    public override void Update()
    {
        base.Update();
        if (this.level != null && this.level.flightPathRibbon != null && this.level.flightPathRibbon.IsActive && this.level.flightPathRibbon.onPath)
        {
            float distance = this.level.flightPathRibbon.totalRun - this.level.flightPathRibbon.currentRun;
            if (this.ils == null)
            {
                // The ILS is cached after the first match, and a miss is retried on the next
                // update.
                this.ils = Enumerable.FirstOrDefault<RW_ILS>(RW_ILS.AllILSs, (RW_ILS a) => a.runwayIdent == RW_Main.Flight.AssignedLandingRunway);
            }
            // Example: totalRun 10000 and currentRun 7000 leave 3000, which is under 3500, so the
            // runway is marked busy.
            if (this.ils != null && distance < 3500f)
            {
                this.ils.IsRunwayBusy = true;
            }
        }

        // A zero verticalSpeed means no touchdown grade yet, and storing the reading makes the
        // grading run once.
        if (this.verticalSpeed == 0f && Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA && Level.ActiveLevel.ActiveAircraft.AtterratoIn == RW_Main.Flight.arrivalAirport.Ident)
        {
            this.verticalSpeed = Mathf.Abs(StateManager.ActiveStateManager.VerticalSpeed);
            Debug.Log("ATTERRAGGIO " + this.verticalSpeed);
            TextMessageEntity message;
            // Lower absolute vertical speed scores higher: 0.5 gives 1.0, 1.5 gives 0.7, 2.5 gives
            // 0.4, 4 gives 0.3, and 5 or more gives 0.
            if (this.verticalSpeed < 1f)
            {
                message = TextMessageEntity.CreateLocalized("gen_landing_alert1", TextMessageEntity.Character.Crew, 3.5f);
                Level.ActiveLevel.StatsLanding = 1f;
            }
            else if (this.verticalSpeed < 2f)
            {
                message = TextMessageEntity.CreateLocalized("gen_landing_alert2", TextMessageEntity.Character.Crew, 3.5f);
                Level.ActiveLevel.StatsLanding = 0.7f;
            }
            else if (this.verticalSpeed < 3f)
            {
                message = TextMessageEntity.CreateLocalized("gen_landing_alert3", TextMessageEntity.Character.Crew, 3.5f);
                Level.ActiveLevel.StatsLanding = 0.4f;
            }
            else if (this.verticalSpeed < 5f)
            {
                message = TextMessageEntity.CreateLocalized("gen_landing_alert4", TextMessageEntity.Character.Crew, 3.5f);
                Level.ActiveLevel.StatsLanding = 0.3f;
            }
            else
            {
                message = TextMessageEntity.CreateLocalized("gen_landing_alert5", TextMessageEntity.Character.Crew, 3.5f);
                Level.ActiveLevel.StatsLanding = 0f;
            }
            if (!RW_Main.Activity.isExam)
            {
                message.Show();
            }
        }
        // The check stops once the button is hidden, so the coordinate conversion is not repeated.
        if (this.skipEnabled)
        {
            RW_Coordinate currentCoord = RW_WorldManager.instance.CoordsFromWorldPosition(Level.ActiveLevel.ActiveAircraft.transform.position);
            float meterDistanceToTarget = (RW_Coordinate)RW_Main.Flight.arrivalAirport - currentCoord;
            if (meterDistanceToTarget < 30000f)
            {
                this.skipEnabled = false;
                Manager.instance.SkipButton.Hide();
            }

        }
    }

    public override bool isAccomplished()
    {
        // The emergency test runs on every call, so the required final state can switch between
        // ATTERRATOFERMO and PARCHEGGIATO as the damage changes.
        if (Level.ActiveLevel.ActiveAircraft.damageManager.IsDamageEmergency())
        {
            if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATTERRATOFERMO && Level.ActiveLevel.ActiveAircraft.AtterratoIn == RW_Main.Flight.arrivalAirport.Ident)
            {
                // The level flag is set only on the call that completes the step.
                Level.ActiveLevel.DamageEmergency = true;
                return true;
            }
            return false;
        }
        else
        {
            if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.PARCHEGGIATO && Level.ActiveLevel.ActiveAircraft.AtterratoIn == RW_Main.Flight.arrivalAirport.Ident)
            {
                return true;
            }
            return false;
        }
    }
}
