/*
 * A blinking skip button that also reveals a child object once the active aircraft leaves the OK
 * state.
 */
using UnityEngine;

public class GUI_SkipButton : UpdateEveryBase
{
    [SerializeField]
    private GameObject child = null;
    [SerializeField]
    private TweenColor blinkAnimation = null;

    protected override void UpdateEvery()
    {
        Aircraft airplane = Level.ActiveLevel.ActiveAircraft;

        // The child is only switched on here, never off; Hide deactivates the whole object
        // instead.
        if (airplane.Stato != Aircraft.StateEnum.OK)
        {
            child.SetActive(true);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        blinkAnimation.ResetToBeginning();
        blinkAnimation.PlayForward();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
