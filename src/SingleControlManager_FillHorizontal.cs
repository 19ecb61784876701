/*
 * Control whose target width is the screen width in pixels while keeping the height from the base
 * calculation.
 */
using UnityEngine;

public class SingleControlManager_FillHorizontal : SingleControlManager
{

    public override Vector2 getTargetSize()
    {
        Vector2 hS = base.getTargetSize();
        hS = new Vector2(Screen.width, hS.y);
        return hS;
    }
}
