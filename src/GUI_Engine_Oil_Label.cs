/*
 * Oil text readout. Half the engine's oil value, times a scale of 32, is shown with one decimal in
 * the system culture; for example, an oil value of 1 shows "16.0".
 */
using UnityEngine;

public class GUI_Engine_Oil_Label : GUI_Engine_Label {
		private void Start(){
				// Start runs after the first OnEnable, so the text drawn on first enable uses the
				// serialized scale. Later redraws use 32.
				scale = 32;
		}
		
		protected override float getTargetValue01()
		{
				return Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].getCurrenOil() * 0.5f;
		}
		
		protected override void setGraphics()
		{
				if (currentDisplayState == Engine.EngineDisplayState.Off)
				{
						label.color = new Color(0.25f, 0.25f, 0.25f, 1f);
						label.text = "---";
				}
				else if (currentDisplayState == Engine.EngineDisplayState.Broken)
				{
						label.color = Color.red;
						label.text = "XXX";
				}
				else if (currentDisplayState == Engine.EngineDisplayState.EmptyFuel)
				{
						label.color = Color.red;
						label.text = "NF";
				}
				else
				{
						if (currentDisplayState == Engine.EngineDisplayState.Starting)
						{
								label.color = Color.grey;
						}
						else
						{
								label.color = gradient.Evaluate(currentAmount);
						}
						// Unlike the base class, this always shows one decimal.
						label.text = string.Format(Master.SysCulture, "{0:0.0}", scale * currentAmount);
				}
		}
}
