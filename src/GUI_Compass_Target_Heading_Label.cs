/*
 * While ILS is available, shows the ILS orientation as a three-digit heading. Otherwise it hides
 * the label through alpha.
 */
using UnityEngine;

public class GUI_Compass_Target_Heading_Label : UpdateEveryBase {
		private UILabel label;
		
		private void Awake() {
				label = GetComponent<UILabel>();
		}
		
		protected override void UpdateEvery(){
				if (RW_NavigationManager.instance.NavigationState.isILSAvailable) {
						if (label.alpha != 1f) {
								label.alpha = 1f;
						}

						int degree = (int)RW_NavigationManager.instance.NavigationState.Orientation.y;

						// The cast truncates and "000" pads, so 7.9 shows as "007".
						label.text = degree.ToString ("000");
				} else {
						if (label.alpha != 0f)
								label.alpha = 0f;
				}
		}
}
