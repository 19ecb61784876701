/*
 * Landing step for a live flight. On each Update it marks the assigned runway's ILS busy when the
 * flight path ribbon has under 3500 left. It grades the first touchdown at the arrival airport by
 * vertical speed into StatsLanding and hides the skip button within 30000 of that airport. The
 * step completes at ATTERRATOFERMO there.
 */
using System.Linq;
using UnityEngine;

public class LevelStep_LiveLanding : LevelStep
{
    private float verticalSpeed;

    private RW_ILS ils;

    private Level_Live level;

    private bool skipEnabled = true;

    public LevelStep_LiveLanding()
    {
    }

    public override void Init()
    {
        base.Init();
        // The cast yields null on levels that are not Level_Live, and a null level turns off the
        // runway-busy block below.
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
                // The ILS is looked up once and cached; if no entry matches the assigned runway,
                // the lookup runs again on later updates.
                this.ils = Enumerable.FirstOrDefault<RW_ILS>(RW_ILS.AllILSs, (RW_ILS a) => a.runwayIdent == RW_Main.Flight.AssignedLandingRunway);
            }
            if (this.ils != null && distance < 3500f)
            {
                this.ils.IsRunwayBusy = true;
            }
        }
        // A zero verticalSpeed means no touchdown has been graded yet, and storing the reading
        // makes the grading run once.
        if (this.verticalSpeed == 0f && Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA && Level.ActiveLevel.ActiveAircraft.AtterratoIn == RW_Main.Flight.arrivalAirport.Ident)
        {
            this.verticalSpeed = Mathf.Abs(StateManager.ActiveStateManager.VerticalSpeed);
            Debug.Log("ATTERRAGGIO " + this.verticalSpeed);
            TextMessageEntity message;
            // The bands use absolute vertical speed: under 1 scores 1.0, under 2 scores 0.7, under
            // 3 scores 0.4, under 5 scores 0.3, and anything else scores 0. For example, 2.5
            // scores 0.4.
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
            // In exams the grade is still stored and only the message is withheld.
            if (!RW_Main.Activity.isExam)
            {
                message.Show();
            }
        }
        if (this.skipEnabled)
        {
            RW_Coordinate currentCoord = RW_WorldManager.instance.CoordsFromWorldPosition(Level.ActiveLevel.ActiveAircraft.transform.position);
            float meterDistanceToTarget = (RW_Coordinate)RW_Main.Flight.arrivalAirport  - currentCoord;
            if (meterDistanceToTarget < 30000f)
            {
                this.skipEnabled = false;
                Manager.instance.SkipButton.Hide();
            }
        }
    }

    public override bool isAccomplished()
    {
        if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATTERRATOFERMO && Level.ActiveLevel.ActiveAircraft.AtterratoIn == RW_Main.Flight.arrivalAirport.Ident)
        {
            return true;
        }
        return false;
    }
}
