/*
 * Gathers every CrossPathAINav under the aircraft root at Start and subscribes to its start,
 * cross-point and end events. It relays them through its own events only when the activity is
 * FLIGHT_COMPLETE, LANDING_COMPLETE or TAKEOFF_COMPLETE. On start it may show a tower hold
 * message. It also places the shared left and right stop signs 100 units ahead of the player along
 * the taxiway ribbon and fades them in. On the cross point it may show a resume message and fades
 * the signs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrossPathManager : MonoBehaviour
{
    public Action<CrossPathAINav> OnAircraftStart;
    public Action<CrossPathAINav> OnAircraftEnd;
    public Action<CrossPathAINav> OnAircraftOnCrossPoint;
    public AnimationCurve m_speedWhileRotating;
    public GameObject m_CrossPathAircraftRootObj;
    public GameObject m_stopSignal;

    [HideInInspector]
    public List<CrossPathAINav> m_crossPath = new List<CrossPathAINav>();

    void Start()
    {
        // Disabling this component doesn't affect the event handlers, which run on calls from the
        // navigators.
        this.enabled = false;

        m_crossPath.AddRange(m_CrossPathAircraftRootObj.GetComponentsInChildren<CrossPathAINav>());

        for (int i = 0; i < m_crossPath.Count; i++)
        {
            m_crossPath[i].OnAircraftEnd += CrossNavOnAircraftEnd;
            m_crossPath[i].OnAircraftStart += CrossNavOnAircraftStart;
            m_crossPath[i].OnAircraftOnCrossPoint += CrossNavOnAircraftCrossPoint;
        }
    }

    void CrossNavOnAircraftStart(CrossPathAINav crossPathAi)
    {
        bool hasRequiredActivity = RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE ||
                                   RW_Main.Activity.Type == RW_FlightActivityType.LANDING_COMPLETE ||
                                   RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE;

        if (hasRequiredActivity)
        {
            // The tower message is skipped during the takeoff tutorial check and in challenges,
            // but the relay and sign placement still happen.
            if (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.TAKEOFF_COMPLETE) && !RW_Main.Activity.isChallenge) {
                var tm = TextMessageEntity.CreateLocalized(Localization.Get("msg_crosspath_stop").Format(RW_Main.Flight.airlineData.Name, RW_Main.Flight.flightNumber), TextMessageEntity.Character.Tower, false);
                tm.Show();
            }

            if (OnAircraftStart != null)
            {
                OnAircraftStart(crossPathAi);
            }

            Level_LiveBase lvl = Level.ActiveLevel as Level_LiveBase;
            if(lvl.taxiwayPathRibbon != null && lvl.ActiveAircraft != null) {
                float distFromAc = 100f;
                // This gives the distance along the ribbon to the point nearest the aircraft.
                // Adding 100 picks a point further along; for example, 40 becomes 140.
                float atc = lvl.taxiwayPathRibbon.GetPathLengthToNearestPoint(lvl.ActiveAircraft.transform.position);
                Vector3 forward;
                Vector3 pos = lvl.taxiwayPathRibbon.GetPointOnPath(atc + distFromAc, out forward);

                float sideOffset = 15f;
                // This is a horizontal vector perpendicular to the path. For forward (0,0,1) it is
                // (-1,0,0), so the left sign goes 15 units left of the path and the right sign 15
                // units right.
                Vector3 side = Vector3.Cross(forward, Vector3.up);
                
                RoadSigns.instance.leftStopSignal.transform.forward = forward;
                // Raising by half the local Y scale lifts each sign off the path point by half its
                // height scale.
                RoadSigns.instance.leftStopSignal.transform.position = pos + Vector3.up * RoadSigns.instance.leftStopSignal.transform.localScale.y * 0.5f + side * sideOffset;

                RoadSigns.instance.rightStopSignal.transform.forward = forward;
                RoadSigns.instance.rightStopSignal.transform.position = pos + Vector3.up * RoadSigns.instance.rightStopSignal.transform.localScale.y * 0.5f - side * sideOffset;

                RoadSigns.instance.SignalFade(1);
            }
        }
    }

    void CrossNavOnAircraftEnd(CrossPathAINav crossPathAi)
    {
        bool hasRequiredActivity = RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE ||
                                   RW_Main.Activity.Type == RW_FlightActivityType.LANDING_COMPLETE ||
                                   RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE;

        if (hasRequiredActivity)
        {
            if (OnAircraftEnd != null)
            {
                OnAircraftEnd(crossPathAi);
            }
        }
    }

    void CrossNavOnAircraftCrossPoint(CrossPathAINav crossPathAi)
    {
        bool hasRequiredActivity = RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE ||
                                   RW_Main.Activity.Type == RW_FlightActivityType.LANDING_COMPLETE ||
                                   RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE;

        if (hasRequiredActivity) {
            if (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.TAKEOFF_COMPLETE) && !RW_Main.Activity.isChallenge) {
                var tm = TextMessageEntity.CreateLocalized(Localization.Get("msg_crosspath_resume").Format(
                RW_Main.Flight.airlineData.Name, RW_Main.Flight.flightNumber), TextMessageEntity.Character.Tower, true);
                tm.Show();
            }

            if (OnAircraftOnCrossPoint != null) {
                OnAircraftOnCrossPoint(crossPathAi);
            }


            // The fade-out runs even if the signs were never placed because the ribbon or aircraft
            // was missing.
            RoadSigns.instance.SignalFade(0);
        }
    }
}
