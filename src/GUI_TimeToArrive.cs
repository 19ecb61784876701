/*
 * Every five seconds, shows a localized estimated arrival time for the active aircraft, and starts
 * hidden unless the activity is FLIGHT_COMPLETE.
 */
using UnityEngine;

public class GUI_TimeToArrive : UpdateEveryBase
{
    [SerializeField]
    private UILabel timeLabel;

    private string extimatedTimeLabel;
    void Awake()
    {
        updateEvery = 5.0f;
        extimatedTimeLabel = Localization.Get("extimated_time_arrival");
        if (RW_Main.Activity.Type != RW_FlightActivityType.FLIGHT_COMPLETE)
        {
            timeLabel.text = string.Empty;
            gameObject.SetActive(false);
        }
    }
    protected override void UpdateEvery()
    {
        if(Level.ActiveLevel.ActiveAircraft.Stato == Aircraft.StateEnum.OK)
        {
            
            // Remaining distance divided by aircraft speed, rounded; for example 1200 over 40
            // gives 30, which FormatPrettyTime then renders.
            int estimatedTime = Mathf.RoundToInt(RW_Main.Flight.arrivalAirport.ActualDistance / Level.ActiveLevel.ActiveAircraft.Velocita);
            timeLabel.text = "{0}\n{1}".Format(extimatedTimeLabel, AppUtils.FormatPrettyTime(estimatedTime, true));
        }
        else
        {
            // Any state other than OK clears the label.
            timeLabel.text = string.Empty;
        }
    }
}
