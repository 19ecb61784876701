/*
 * Shows an external camera view inside this NGUI widget. On enable it records the widget's screen
 * area as a viewport rect for the level camera and moves cameras over NGUI. On disable it moves
 * them back under.
 */
using UnityEngine;

public class GUI_ExternalCamera : MonoBehaviour
{
		private Camera nguiCam;

		private UIWidget widget;

		private Camera mainCamera;

		bool inited;
		
		private void Init() {
				nguiCam = NGUITools.FindCameraForLayer (gameObject.layer);
						
				widget = GetComponent<UIWidget> ();

				//Corner[0] -> Basso sx
				//Corner[2] -> Alto dx                          

				Vector2 basso_sx = nguiCam.WorldToViewportPoint (widget.worldCorners [0]);
				// For example, corners at viewport (0.1, 0.2) and (0.6, 0.8) give Rect(0.1, 0.2,
				// 0.5, 0.6).
				Vector2 alto_dx = nguiCam.WorldToViewportPoint (widget.worldCorners [2]);

				Level.ActiveLevel.cameraMapLcdRect = new Rect (
								(float)basso_sx.x, 
								(float)basso_sx.y, 
								(float)(alto_dx.x - basso_sx.x), 
								(float)(alto_dx.y - basso_sx.y)
						
						);

				Level.ActiveLevel.setCameraRect (false);
		}
		
		private void OnDisable() {
				Level.ActiveLevel.SetCamerasUnderNGUI ();
		}
		
		private void OnEnable() {
				// With no active level nothing is set up. OnDisable does not check for this.
				if (Level.ActiveLevel == null) return;
				Init();
				Level.ActiveLevel.SetCamerasOverNGUI();
		}
		
}
