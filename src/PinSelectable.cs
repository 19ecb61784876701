/*
 * A selectable pin that shows one of two objects depending on its selection state, with empty
 * hooks for inner clicks and selection changes.
 */
using UnityEngine;

public class PinSelectable : PinClickable
{
    public GameObject GoSelected;

    public GameObject GoNormal;

    protected bool selected;

    public virtual bool Selected
    {
        get
        {
            return selected;
        }
        // When selected, GoSelected is switched on and GoNormal off, and the reverse otherwise; a
        // null object is skipped. This setter does not call SelectedChanged itself.
        set
        {
            selected = value;

            if (selected)
            {
                if (GoSelected != null)
                {
                    GoSelected.SetActive(true);
                }
                if (GoNormal != null)
                {
                    GoNormal.SetActive(false);
                }
            }
            else
            {
                if (GoSelected != null)
                {
                    GoSelected.SetActive(false);
                }
                if (GoNormal != null)
                {
                    GoNormal.SetActive(true);
                }
            }
        }
    }

    public virtual void InnerClick(Vector2 RelativePosition)
    {
    }

    public virtual void SelectedChanged()
    {
    }
}
