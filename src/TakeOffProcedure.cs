/*
 * Runs a takeoff hold check as a state machine. A trigger stay, when the activity and level step
 * allow it, moves the state from Uknown to Idle, places and fades in the stop signs, and enables
 * Update. Update waits for the aircraft to stop, counts down m_timeToWait while it stays stopped,
 * and then waits for a stop while Ready. At that stop it gives the clearance message, marks
 * Completed and fades the signs out. Leaving the trigger before Completed marks Failed and lowers
 * the taxiway-path stat.
 */
using UnityEngine;

public class TakeOffProcedure : MonoBehaviour 
{
    enum TAKE_OFF_PROCEDURE {
        Uknown,
        Idle,
        ZeroSpeed,
        Ready,
        Completed,
        Failed
    }

    TAKE_OFF_PROCEDURE m_takeOffStatus;

    public float m_timeToWait = 5;

    float m_currentTimeToWait;

    void Start()
    {
        // Update runs only after OnTriggerStay re-enables the component.
        this.enabled = false;
    }

    void OnTriggerStay(Collider other)
    {
        // The Uknown check makes this setup run once; the activity must have an enum value no
        // higher than FLIGHT_COMPLETE, and the level must be on a LevelStep_LiveTakeoff step.
        if (RW_Main.Activity.Type <= RW_FlightActivityType.FLIGHT_COMPLETE && m_takeOffStatus == TAKE_OFF_PROCEDURE.Uknown && Level.ActiveLevel.CurrentStep is LevelStep_LiveTakeoff) {

            // Outside the plain TAKEOFF activity, the taxiway ribbon must be accomplished first;
            // otherwise the trigger is ignored until a later stay.
            if (RW_Main.Activity.Type != RW_FlightActivityType.TAKEOFF) {
                Level_LiveBase level = Level.ActiveLevel as Level_LiveBase;
                if (level == null || level.taxiwayPathRibbon == null || !level.taxiwayPathRibbon.accomplished)
                    return;
            }

            Debug.Log("Collision Detected");
            if (!RW_Main.Activity.isChallenge) {
                var tm = TextMessageEntity.CreateLocalized(Localization.Get("msg_takeoff_ready").Format(RW_Main.Flight.airlineData.Name, RW_Main.Flight.flightNumber, RW_Main.Flight.AssignedTakeoffRunway), TextMessageEntity.Character.Tower, false);
                tm.Show();
            }

            Level_LiveBase lvl = Level.ActiveLevel as Level_LiveBase;
            if (lvl != null && lvl.AutoFlapsTakeOff) {
                InputManager.ActiveInputManager.SetFlapTo(15);
            }

            float forwardOffset = -5;
            float sideOffset = 15;

            BoxCollider bCollider = GetComponent<BoxCollider>();

            Vector3 dir = bCollider.transform.forward;

            RoadSigns.instance.leftStopSignal.transform.forward = bCollider.transform.right;
            // The signs face the box's right axis, sit 5 units back along it, and are spread 15
            // units to either side along the box's forward axis.
            RoadSigns.instance.leftStopSignal.transform.position = bCollider.transform.position + bCollider.transform.right * forwardOffset + Vector3.up * RoadSigns.instance.leftStopSignal.transform.localScale.y * 0.5f + dir * sideOffset;

            RoadSigns.instance.rightStopSignal.transform.forward = bCollider.transform.right;
            RoadSigns.instance.rightStopSignal.transform.position = bCollider.transform.position + bCollider.transform.right * forwardOffset + Vector3.up * RoadSigns.instance.rightStopSignal.transform.localScale.y * 0.5f - dir * sideOffset;

            RoadSigns.instance.SignalFade(1);
            
            this.enabled = true;
            m_takeOffStatus = TAKE_OFF_PROCEDURE.Idle;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving while Idle, ZeroSpeed or Ready counts as a failure. A FLIGHT_COMPLETE activity
        // on a two-hub takes 0.25 off the taxiway-path stat; any other activity takes 0.5.
        if (m_takeOffStatus != TAKE_OFF_PROCEDURE.Uknown && m_takeOffStatus != TAKE_OFF_PROCEDURE.Completed && m_takeOffStatus != TAKE_OFF_PROCEDURE.Failed)
        {
            m_takeOffStatus = TAKE_OFF_PROCEDURE.Failed;
            this.enabled = false;
            if (!RW_Main.Activity.isChallenge) {
                var tm = TextMessageEntity.CreateLocalized(Localization.Get("msg_tkoff_procedure_fail").Format(RW_Main.Flight.airlineData.Name, RW_Main.Flight.flightNumber), TextMessageEntity.Character.Tower, true);
                tm.Show();
            }
            RoadSigns.instance.SignalFade(0);
            if(RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Activity.isOnTwoHub)
            {
                Level.ActiveLevel.StatsTaxiwayPath -= 0.25f;
            }
            else
            {
                Level.ActiveLevel.StatsTaxiwayPath -= 0.5f;
            }
        }
    }

    void Update()
    {
        // Dividing by 0.514444 turns metres per second into knots before rounding. For example,
        // 0.2 m/s is about 0.39 knots and rounds to 0, so it counts as stopped, while 0.3 m/s
        // rounds to 1.
        int aircraftSpeed = Mathf.RoundToInt(StateManager.ActiveStateManager.Speed / 0.514444f);

        if (m_takeOffStatus == TAKE_OFF_PROCEDURE.Idle && aircraftSpeed == 0)
        {
            m_takeOffStatus = TAKE_OFF_PROCEDURE.ZeroSpeed;
            m_currentTimeToWait = m_timeToWait;
            return;
        }else if (m_takeOffStatus == TAKE_OFF_PROCEDURE.ZeroSpeed && aircraftSpeed == 0)
        {
            // With m_timeToWait 5, about five seconds stopped are needed. Ready is set on the
            // frame after the timer reaches zero, and clearance comes on a later stopped frame.
            if (m_currentTimeToWait > 0)
            {
                m_currentTimeToWait -= Time.deltaTime;
            }
            else
            { 
                m_takeOffStatus = TAKE_OFF_PROCEDURE.Ready;
            }
            return;
        }
        else if (m_takeOffStatus == TAKE_OFF_PROCEDURE.ZeroSpeed)
        {
            // Moving again restarts the wait on the next stop.
            m_takeOffStatus = TAKE_OFF_PROCEDURE.Idle;
            return;
        }
        else if(m_takeOffStatus == TAKE_OFF_PROCEDURE.Ready && aircraftSpeed == 0)
        {
            float wind = Level.ActiveLevel.WindWorldDirection;
            wind += 180f;
            // The wind direction is flipped by 180 and wrapped into 0 to 360: 270 becomes 90, and
            // 200 becomes 20.
            wind = Mathf.Repeat(wind, 360f);

            if (!RW_Main.Activity.isChallenge) {
                var tm = TextMessageEntity.CreateLocalized(
                    Localization.Get("msg_takeoff_clear").Format(
                    RW_Main.Flight.airlineData.Name,
                    RW_Main.Flight.flightNumber,
                    RW_Main.Flight.AssignedTakeoffRunway,
                    Mathf.Max(1, Level.ActiveLevel.WindForce),
                    wind),
                    TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Normal, 6, true
                );
                tm.Show();
            }
            m_takeOffStatus = TAKE_OFF_PROCEDURE.Completed;
            RoadSigns.instance.SignalFade(0);
        }
        else if (m_takeOffStatus == TAKE_OFF_PROCEDURE.Completed)
        {
            this.enabled = false;
        }
    }
}
