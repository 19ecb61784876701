/*
 * Adds a ValidArea value and position hooks; every position is valid by default.
 */
using UnityEngine;

public class PinMovable : PinSelectable
{
    public float ValidArea = 1f;

    public virtual void PositionChanged()
    {
    }

    public virtual bool IsPositionValid()
    {
        return true;
    }
}
