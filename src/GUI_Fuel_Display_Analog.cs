/*
 * Needle that turns around Z to startAngle + value × totalAngle, with the value from the
 * overridable getTargetValue (0 in the base); with the defaults, 0 maps to -45 degrees and 1 maps
 * to 45 degrees.
 */
using UnityEngine;
public class GUI_Fuel_Display_Analog : MonoBehaviour
	{
		public FuelManager.TankPosition tankTarget;
		public float pos;
		public float startAngle = -45;
		public float totalAngle = 90;
		protected virtual float getTargetValue ()
		{
			return 0;
		}

		void OnEnable ()
		{
			pos = getTargetValue ();
			transform.localEulerAngles = new Vector3 (0, 0, startAngle + pos * totalAngle);
		}

		public void Update ()
		{
			pos = getTargetValue ();
			// OnEnable snaps straight to the angle, while each frame here eases toward it with
			// LerpAngle at 1.5 × deltaTime.
			transform.localEulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (transform.localEulerAngles.z, startAngle + pos * totalAngle, Time.deltaTime * 1.5f));
		}
	}
