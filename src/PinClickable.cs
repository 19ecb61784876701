/*
 * Adds an overridable Click hook to PinBase that does nothing here.
 */
using UnityEngine;

public class PinClickable : PinBase
{
    public virtual void Click()
    {
    }
}
