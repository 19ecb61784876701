/*
 * Fades a tutorial turn hint from the compass target's EffectiveAngle: the right hint shows
 * between 180 and 330 degrees and the left hint between 30 and 180. Both stay hidden unless the
 * aircraft is in the ready state.
 */
using UnityEngine;
public class GUI_TutorialDirection : UpdateEveryBase
	{
		public bool isRight;
		UISprite sprite;
		Color targetColor;
		Color offColor = new Color (1f, 1f, 1f, 0f);

		void Awake ()
		{
			this.sprite = this.GetComponent<UISprite> ();
		}

		protected override void UpdateEvery ()
		{
			if (Level.ActiveLevel.ActiveAircraft.Stato != Aircraft.AIRCRAFT_STATES.AIRCRAFT_STATE_READY)
			{
				targetColor = offColor;
			}
			else if (this.isRight)
			{
				if(GUI_Compass_Target.EffectiveAngle < 330 && GUI_Compass_Target.EffectiveAngle >= 180) 
				{
					// The right hint is fully visible from 180 to 300 and fades to 0 at 330, so
					// 315 gives an alpha of 0.5.
					float factor = 1 - Mathf.Clamp01((GUI_Compass_Target.EffectiveAngle - (300))/30);
					targetColor = new Color (1f, 1f, 1f, factor); 
				} 
				else
				{
					targetColor = offColor;
				}
			} 
			else
			{
				if(GUI_Compass_Target.EffectiveAngle > 30 && GUI_Compass_Target.EffectiveAngle < 180) 
				{
					// The left hint mirrors this: 45 gives 1 - 15 / 30 = 0.5, and anything from 60
					// up to 180 is fully visible.
					float factor = 1 - Mathf.Clamp01((60 - GUI_Compass_Target.EffectiveAngle)/30);
					targetColor = new Color (1f, 1f, 1f, factor); 
				} 
				else
				{
					targetColor = offColor;
				}
			}

			// Only alpha is compared, so the colour is written only when the fade changes.
			if (this.sprite.color.a != this.targetColor.a) {
				this.sprite.color = this.targetColor;
			}
		}
	}
