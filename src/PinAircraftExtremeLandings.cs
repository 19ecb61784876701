/*
 * Drives the map pin for the player's aircraft. Each frame Update places the pin at the world
 * manager's current coordinate, derives its angle from pole heading and aircraft yaw, and turns
 * the aircraft icons, compass and target heading marker by rules that differ for polar maps. Every
 * half second updateValue refreshes the heading texts and recolours the target when the mission
 * target selection flips. While the map has not been moved the view keeps snapping to the pin, and
 * radar damage hides the icons and marker once.
 */
using UnityEngine;

public class PinAircraftExtremeLandings : PinSelectable
{
    public Transform[] aircraft;

    public TextMesh compassText;

    public Transform compass;

    public Transform targetHeading;

    public TextMesh targetHeadingText;

    public Color missionTargetColor = new Color(1f, 0f, 0f, 0.75f);

    public Color customTargetColor = new Color(1f, 0f, 0f, 0.75f);

    public Renderer targetLine;

    /// <summary>
    /// Set once radar damage has hidden the icons; nothing here shows them again.
    /// </summary>
    private bool radardFailureRendered;

    private bool missionSelected = true;

    private float valueUpdate;

    protected override void Start()
    {
        TextMesh textMesh = this.targetHeadingText;
        Color color = this.missionTargetColor;
        this.targetLine.material.color = color;
        textMesh.color = color;
        this.missionSelected = true;
        foreach (Transform transform in this.aircraft)
        {
            transform.eulerAngles = new Vector3(0f, 0f, -this.MapPin.Angle);
        }
    }

    protected virtual void Update()
    {
        this.valueUpdate += Time.deltaTime;
        if (this.valueUpdate > 0.5f)
        {
            this.updateValue();
            this.valueUpdate = 0f;
        }
        if (this.MapPin == null)
        {
            return;
        }
        this.MapPin.Latitude = RW_WorldManager.instance.CurrentCoord.Latitude;
        this.MapPin.Longitude = RW_WorldManager.instance.CurrentCoord.Longitude;
        // Angle is yaw minus pole heading: yaw 100 and pole heading 10 give 90, and the icons turn
        // to z -90.
        this.MapPin.Angle = -(RW_WorldManager.instance.PoleHeading - Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.y);
        base.transform.position = MapManager.ActiveMapManager.CalculatePinPosition(this.MapPin.Latitude, this.MapPin.Longitude);
        if (!RW_WorldManager.instance.Polar)
        {
            this.compass.eulerAngles = Vector3.zero;
            // Eases the marker toward the navigation heading at four times deltaTime instead of
            // setting it.
            this.targetHeading.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(this.targetHeading.eulerAngles.z, -RW_NavigationManager.instance.NavigationState.Heading, Time.deltaTime * 4f));
            foreach (Transform transform in this.aircraft)
            {
                transform.eulerAngles = new Vector3(0f, 0f, -this.MapPin.Angle);
            }
        }
        else
        {
            this.compass.eulerAngles = new Vector3(0f, 0f, this.MapPin.Longitude);
            this.targetHeading.eulerAngles = new Vector3(0f, 0f, -RW_NavigationManager.instance.NavigationState.Heading + this.MapPin.Angle);
            foreach (Transform transform2 in this.aircraft)
            {
                transform2.eulerAngles = new Vector3(0f, 0f, -(-this.MapPin.Longitude + this.MapPin.Angle));
            }
        }
        // Until FirstMoved is set, the map re-centres on the pin every frame.
        if (!MapManager.ActiveMapManager.FirstMoved)
        {
            MapManager.ActiveMapManager.ZoomImmediate(this.MapPin.Latitude, this.MapPin.Longitude);
        }
        if (!this.radardFailureRendered && Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null && Level.ActiveLevel.ActiveAircraft.damageManager.radar.isCurrentyDamaged)
        {
            foreach (Transform transform3 in this.aircraft)
            {
                transform3.gameObject.SetActive(false);
            }
            this.targetHeading.gameObject.SetActive(false);
            this.radardFailureRendered = true;
        }
    }

    private void updateValue()
    {
        // Repeat wraps into 0 to 360 before three-digit formatting: -30 shows 330, 5 shows 005.
        this.compassText.text = StringExt.Format("{0:000}", Mathf.Repeat(this.MapPin.Angle, 360f));
        this.targetHeadingText.text = StringExt.Format("{0:000}", Mathf.Repeat(RW_NavigationManager.instance.NavigationState.Heading, 360f));
        // Colours change only when the selection differs from the last one applied, not on every
        // refresh.
        if (StateManager.ActiveStateManager.missionTargetSelected != this.missionSelected)
        {
            this.missionSelected = StateManager.ActiveStateManager.missionTargetSelected;
            TextMesh textMesh = this.targetHeadingText;
            Color color = (!this.missionSelected) ? this.customTargetColor : this.missionTargetColor;
            this.targetLine.material.color = color;
            textMesh.color = color;
        }
    }
}
