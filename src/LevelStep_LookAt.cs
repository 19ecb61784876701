/*
 * Camera step that, in Init, either resets the CameraTouch on the level's camera group or forces
 * it to a fixed pan angle and zoom. The Motor and Up presets supply fixed values, and a second
 * constructor takes the values directly. It has no completion test of its own.
 */
using UnityEngine;

public class LevelStep_LookAt : LevelStep
{
    public enum Lookable
    {
        Reset,
        Motor,
        Up,
    };

	private float x;
	
	private float y;
	
	private float z;
	
	private bool reset;

    public LevelStep_LookAt(Lookable lookAt)
        : base(null)
	{
        // Reset leaves x, y and z at zero, because Init then reads only the reset flag.
        if(lookAt == Lookable.Reset)
		{
			this.reset = true;
		}
        else if (lookAt == Lookable.Motor)
		{
			this.x = -0.95f;
			this.y = 1.65f;
			this.z = -0.5f;
			this.reset = false;
		}
        else if (lookAt == Lookable.Up)
		{
			this.x = -0.1f;
			this.y = -1.65f;
			this.z = -0.5f;
			this.reset = false;
		}
	}
	
    public LevelStep_LookAt(float ax, float ay, float zoom)
        : base(null)
	{
		this.x = ax;
		this.y = ay;
		this.z = zoom;
		this.reset = false;
	}
	
	public override void Init()
    {
		CameraTouch component = Level.ActiveLevel.CameraGroup.GetComponent<CameraTouch>();
		if (this.reset)
        {
			component.ForcePanAndZoom = false;
			component.Reset();
		}
        else
        {
			InputManager.ActiveInputManager.SetViewBase();
			component.ForcePanAndZoom = true;
			component.ForcedPanAngle = new Vector2(this.x, this.y);
			component.ForcedZoom = this.z;
		}
	}
}
