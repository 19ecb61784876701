/*
 * Ending a drag is routed through the same OnClick as a click.
 */
using UnityEngine;

public class GUI_NavigationDisplay : MonoBehaviour {

    public void OnClick()
    {
    }

    public void OnDragEnd()
    {
        OnClick();
    }
	
}
