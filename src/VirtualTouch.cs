/*
 * Copies Input.touches into a list of VirtualTouch objects, built at most once per frame and
 * shared by every caller in that frame. The static enabled flag can suppress all touches.
 */
using UnityEngine;
using System.Collections.Generic;

public class VirtualTouch {
  public static bool enabled = true;
  public Vector2 position;
  public Vector2 deltaPosition;
  public TouchPhase phase;
  public int fingerId;
  public int tapCount;

  /// <summary>
  /// This starts at -99, so the first call never matches Time.frameCount.
  /// </summary>
  static int lastCalculation = -99;
  static List<VirtualTouch> lastList;

  public VirtualTouch() {
    fingerId  = -99;
    tapCount = -99;
  }

  public VirtualTouch(Touch t) {
    position = t.position;
    deltaPosition = t.deltaPosition;
    phase = t.phase;
    fingerId = t.fingerId;
    tapCount = t.tapCount;
  }

  public static List<VirtualTouch> getVirtualTouches() {
    if (lastCalculation == Time.frameCount) {
      return lastList;
    }
    List<VirtualTouch> vvv = new List<VirtualTouch>();
    if (!enabled) {
      // When disabled, a fresh empty list is returned and the cache is left untouched.
      return vvv;
    }
    foreach (Touch te in Input.touches) {
      vvv.Add(new VirtualTouch(te));
    }

    lastCalculation = Time.frameCount;
    lastList = vvv;
    return vvv;
  }
}
