/*
 * Adds a trigger box reaching forward from its object and puts the object on the AI aircraft
 * layer. When something not tagged as a cross-path aircraft enters the box, and neither tutorial
 * check passes, it shows a co-pilot proximity alert once per entering object. It listens to the
 * taxiway cross-path manager: the box turns off when a cross-path aircraft starts and back on when
 * one reaches its cross point.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIProximityAlerter : MonoBehaviour
{
    const float COLLIDER_SIZE = 200f;

    BoxCollider m_proximityCollider;

    TextMessageEntity m_alert;
    List<int> m_alertedList = new List<int>();

    void Awake()
    {
        m_proximityCollider = this.gameObject.AddComponent<BoxCollider>();
        m_proximityCollider.size = new Vector3(150, 50, COLLIDER_SIZE);
        // Moving the center forward by half the depth makes the 200-unit box reach ahead of its
        // former center instead of straddling it.
        m_proximityCollider.center += Vector3.forward * COLLIDER_SIZE / 2;
        m_proximityCollider.isTrigger = true;

        this.gameObject.layer = (int)StaticConf.ColliderLayers.aiaereoLayer;
        m_alert = TextMessageEntity.CreateLocalized("msg_proximity_alert", TextMessageEntity.Character.CoPilot);
    }

    void Start()
    {
        TaxiwayManager.instance.crossPathManager.OnAircraftStart += OnCrosspathStart;
        TaxiwayManager.instance.crossPathManager.OnAircraftOnCrossPoint += OnCrosspathEnd;
    }

    void OnCrosspathStart(CrossPathAINav aiNav)
    {
        // Unsubscribing here means only the first cross-path start disables the box; later starts
        // leave it alone.
        TaxiwayManager.instance.crossPathManager.OnAircraftStart -= OnCrosspathStart;
        m_proximityCollider.enabled = false;
    }

    void OnCrosspathEnd(CrossPathAINav aiNav)
    {
        TaxiwayManager.instance.crossPathManager.OnAircraftOnCrossPoint -= OnCrosspathEnd;
        m_proximityCollider.enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("CrossPathAircraft"))
        {
            if (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.TAKEOFF_COMPLETE) &&
                     !TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_COMPLETE))
            {
                var gameObjectID = other.gameObject.GetInstanceID();

                // IDs are never removed, so an object that leaves and re-enters does not raise a
                // second alert.
                if (!m_alertedList.Contains(gameObjectID))
                {
                    m_alertedList.Add(gameObjectID);
                    m_alert.Show();
                }
            }
        }

        Debug.LogFormat("== AIProximityAlerter OnTriggerEnter with: Name={0}, Layer={1} ==",
            other.gameObject.name,
            LayerMask.LayerToName(other.gameObject.layer));
    }

    void OnDestroy()
    {
        if (m_alert != null)
        {
            Manager.instance.GUIMessage.HideMessage();
        }
    }
}
