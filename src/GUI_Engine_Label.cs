/*
 * Text engine readout. Subclasses supply a 0–1 value. UpdateEvery redraws only when that value or
 * the engine display state changes. setGraphics picks the text and colour for each state.
 */
using UnityEngine;

public class GUI_Engine_Label : GUI_UpdateEvery_Label
{
		public Gradient gradient;
		/// <summary>
		/// The value is multiplied by this before display. The default 321 with amount 0.5 shows
		/// "160".
		/// </summary>
		public int scale=321;

		protected float currentAmount;
		public int engineIndex;
		protected Engine.EngineDisplayState currentDisplayState;

		protected virtual float getTargetValue01()
		{
				return 0f;
		}

		protected override void OnEnable()
		{
				currentAmount = getTargetValue01();
				// The label is drawn before base.OnEnable runs.
				setGraphics();

				base.OnEnable();
		}

		protected override void UpdateEvery()
		{
				float targetValue = getTargetValue01();
				Engine.EngineDisplayState tempDisplayState = Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].engineDisplayState;

				if (currentAmount != targetValue || currentDisplayState != tempDisplayState)
				{
						currentAmount = targetValue;
						currentDisplayState = tempDisplayState;
						setGraphics();
				}
		}

		protected virtual void setGraphics()
		{
				// Off, Broken and EmptyFuel show fixed codes instead of numbers.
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
						else {
								label.color = gradient.Evaluate(currentAmount);
						}
						// Scales below 50 show two decimals in the current culture, e.g. 32 × 0.5
						// gives "16.00". Larger scales show the truncated integer.
						if (scale < 50)
						{
								label.text = string.Format("{0:0.00}", (float)scale * (float)currentAmount);
						}
						else {
								label.text = ((int)(scale * currentAmount)).ToString();
						}

				}
		}
}
