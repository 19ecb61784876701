/*
 * Each frame reads one joypad axis per JoyMapping and pushes it into the active InputManager, the
 * target's UISlider, or both, depending on MapType. Start caches the slider and a
 * SingleControlManager taken from the target or else its parent. Update then treats a mapping as
 * idle until its axis reading first differs from the stored lastValue.
 */
using UnityEngine;

public class JoyBinder : MonoBehaviour
{
	public JoyMapping[] JoyMappings;	
	
	// Use this for initialization
	void Start ()
	{
		foreach( JoyMapping m in JoyMappings )
		{
			if( m.target != null )
			{
				m.SceneSlider = m.target.GetComponent<UISlider>();
				m.singleControlManager = m.target.GetComponent<SingleControlManager>();
				if( m.singleControlManager == null )
				{
					// Fallback lookup on the target's parent; this needs the target to have a
					// parent transform.
					m.singleControlManager = m.target.transform.parent.gameObject.GetComponent<SingleControlManager>();
				}
			}
			// Clearing started makes every mapping wait for real axis movement before it writes
			// anything.
			m.started = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		foreach( JoyMapping m in JoyMappings )
		{						
			float v = JoypadBridge.GetAxis(m.AxisName);
			
			// started latches: once set it is never cleared in Update.
			if( v != m.lastValue) m.started = true;
			
			// This continue also skips the lastValue update at the end, so an idle mapping keeps
			// comparing against its initial lastValue.
			if( m.started == false ) continue;
			
			float f = v;
			
			switch( m.MapType )
			{
			case JoyMapping.JoyMappingType.Brake:
				
				if( m.SceneSlider != null )
				{
					// The brake slider runs opposite to the axis, so an axis of 0.25 shows 0.75,
					// while Airbrake gets the raw 0.25.
					m.SceneSlider.value = 1f - f;
					m.singleControlManager.SendMessage("KeyCommand", SendMessageOptions.DontRequireReceiver);
				}

				InputManager.ActiveInputManager.Airbrake = f;
				break;

				
			case JoyMapping.JoyMappingType.Flap:
				// Flaps are written only on change; an axis of 1 gives 40 and an axis of 0.5 gives
				// 20.
				if( v != m.lastValue)
				{
					InputManager.ActiveInputManager.Flaps = f*40.0f;

					if( m.SceneSlider )
					{
						m.SceneSlider.value = 1f - f;
					}
				}
				
				break;
				
			case JoyMapping.JoyMappingType.Rudder:
				if( m.SceneSlider != null )
				{
					m.SceneSlider.value = f;
					m.singleControlManager.SendMessage("KeyCommand", SendMessageOptions.DontRequireReceiver);
				}
				
				InputManager.ActiveInputManager.RudderValue = v;
				
				break;
				
				
			case JoyMapping.JoyMappingType.Throotle:
			case JoyMapping.JoyMappingType.MultiThrootle:
				// Below secondZonePosition the block runs every frame even with a still axis, so
				// Inversori is re-evaluated continuously there.
				if( v != m.lastValue || f < m.secondZonePosition)
				{					
					
					if( m.SceneSlider != null )
					{
						m.SceneSlider.value = f;
					}
					else if( m.MapType == JoyMapping.JoyMappingType.MultiThrootle )
					{
						foreach( UISlider s in m.SceneSliders )
						{	
							s.value = f;
						}
					}
					else
					{
						// This branch runs only with no SceneSlider on a plain Throotle. With
						// secondZonePosition 0.2 and f 0.6, p is 0.4/0.8 = 0.5 and r clamps to 0;
						// with f 0.1, p clamps to 0 and r is 0.1/0.2 = 0.5.
						float p = Mathf.Clamp01((f - m.secondZonePosition)/(1f - m.secondZonePosition));
						float r = Mathf.Clamp01(-(f - m.secondZonePosition)/(m.secondZonePosition));
						
						InputManager.ActiveInputManager.Potenza = p;
						
						if( r > 0f && Level.ActiveLevel.ActiveAircraft.canUseInversor()){
							InputManager.ActiveInputManager.Inversori = r;													
						}
						else{
							InputManager.ActiveInputManager.Inversori = 0.0f;
						}

						Debug.Log("Potenza:" + p + " Inversori:" + r);
					}					
				}

				break;
			}
			
			
			m.lastValue = v;
		}
	}

}
