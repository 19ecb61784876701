/*
 * Serializable settings record that ties an input axis name to a mapping kind, a target object and
 * scene sliders, plus runtime fields hidden from the inspector.
 */
using UnityEngine;

[System.Serializable]
public class JoyMapping
{
    public string AxisName;

    [HideInInspector]
    public UISlider SceneSlider;

    [HideInInspector]
    public SingleControlManager singleControlManager;

    public UISlider[] SceneSliders;

    public enum JoyMappingType
    {
        Brake,
        Throotle,
        MultiThrootle,
        Flap,
        Rudder
    };

    public JoyMappingType MapType;

    public GameObject target;

    [HideInInspector]
    public float lastValue;

    [HideInInspector]
    public bool started;

    public float secondZonePosition = 0.3f;

    public override string ToString()
    {
        // Prints the axis's live Input reading as the fourth value and the stored lastValue in
        // brackets right after the axis name.
        return string.Format("[KeyMapping] {0} ({4}) {1} {2} {3}", AxisName, MapType, target, Input.GetAxis(AxisName), lastValue);
    }
}
