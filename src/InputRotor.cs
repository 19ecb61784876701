/*
 * Turns drags on a widget into signed rotation angles around a pivot on one of its edges or its
 * middle. OnPress fixes the pivot in screen space and records the touch; each OnDrag sends the
 * angle swept since the last touch as OnRotate to this object's components.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]

public class InputRotor : MonoBehaviour {
  public enum RotorCenterEnum {
    Center, Top, Left, Right, Bottom
  };
  public RotorCenterEnum CenterType;
  private Vector2 center;
  private Vector2 lastPos;
  private Camera nguiCam;
  private UIWidget widget;

  // Use this for initialization
  void Start() {
    nguiCam = NGUITools.FindCameraForLayer(gameObject.layer);
    widget = GetComponent<UIWidget>();    
  }

  private void OnPress(bool isPressed) {
    if (isPressed) {
      if (CenterType == RotorCenterEnum.Top) {
        // The pivot is the midpoint of two world corners, projected through the camera that
        // renders this layer. NGUI orders corners bottom-left, top-left, top-right, bottom-right.
        center = nguiCam.WorldToScreenPoint((widget.worldCorners[1] + widget.worldCorners[2])/2);
      } else if (CenterType == RotorCenterEnum.Center) {
        center = nguiCam.WorldToScreenPoint((widget.worldCorners[0] + widget.worldCorners[2])/2);
      } else if (CenterType == RotorCenterEnum.Bottom) {
        center = nguiCam.WorldToScreenPoint((widget.worldCorners[0] + widget.worldCorners[3])/2);
      } else if (CenterType == RotorCenterEnum.Left) {
        center = nguiCam.WorldToScreenPoint((widget.worldCorners[0] + widget.worldCorners[1])/2);
      } else if (CenterType == RotorCenterEnum.Right) {
        center = nguiCam.WorldToScreenPoint((widget.worldCorners[2] + widget.worldCorners[3])/2);
      }      
      lastPos = UICamera.lastTouchPosition;
    }    
  }

  public void OnDrag(Vector2 delta) {
    // This relies on center and lastPos having been set in OnPress.
    float u = angle(center, lastPos, UICamera.lastTouchPosition);
    lastPos = UICamera.lastTouchPosition;
    gameObject.SendMessage("OnRotate", u, SendMessageOptions.DontRequireReceiver);
  }

  private float angle(Vector2 Center, Vector2 Prev, Vector2 Current) {
    // Vector2.Angle is unsigned (0 to 180), and the cross product's sign makes counterclockwise
    // motion negative. For example, pivot (0,0), prev (1,0) and current (0,1) give cross 1, so the
    // result is -90.
    return Vector2.Angle(Prev - center, Current - center) * (((Prev.x - Center.x) * (Current.y - Center.y) - (Prev.y - Center.y) * (Current.x - Center.x)) > 0 ? -1 : 1);
  }
}
