/*
 * Two periodic HUD widgets: one prints the current UTC time on a label, and the other shows the
 * current weather's icon on a sprite.
 */
using UnityEngine;

public class GUI_CurrentUTCTime_Label : GUI_UpdateEvery_Label
{
    protected override void UpdateEvery()
    {
        // Without a sky instance the label shows a dashed placeholder instead of reading
        // RW_Main.TimeUtc.
        if (TOD_Sky.Instance != null)
        {
            label.text = "UTC {0:HH:mm:ss}".Format( RW_Main.TimeUtc);
        }
        else
        {
            label.text = "UTC --:--:--";
        }
    }
}

public class GUI_CurrentWeather_Sprite : UpdateEveryBase
{
    protected UISprite sprite;

    void Awake()
    {
        sprite = GetComponent<UISprite>();
    }

    protected override void UpdateEvery()
    {
        if (RW_WeatherSet.instance != null && RW_WeatherSet.instance.currentWeather != null)
        {
            sprite.spriteName = RW_WeatherSet.instance.currentWeather.getCurrentMeteoIcon();
        }
        else
        {
            sprite.spriteName = string.Empty;
        }
    }
}
