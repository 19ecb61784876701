/*
 * Shows the navigation distance divided by 1852, to one decimal, on the periodic label update.
 */
using UnityEngine;
using System;

public class GUI_Target_Distance_Label : GUI_UpdateEvery_Label
{
    protected override void UpdateEvery()
    {
        label.text = String.Format("{0:0.0}", RW_NavigationManager.instance.NavigationState.Distance / 1852f);
    }
}
