/*
 * Fills a weather panel from an RW_Weather value: a sky icon with description and temperature, a
 * wind icon turned to the wind direction with its speed, and a background sprite chosen using the
 * activity's expiry date. Every sprite is looked up by name in one atlas.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class ActivityWeatherView : MonoBehaviour {

    [SerializeField] private Image m_backgroundWeather;
    [SerializeField] private Image m_meteoImage;
    [SerializeField] private Image m_windImage;
    [SerializeField] private TextLocalized m_meteoText;
    [SerializeField] private TextLocalized m_windText;
    [SerializeField] private SpriteAtlas m_weatherAtlas;

    public void InitWith(RW_Weather weather, DateTime activityExpireDate)
    {
        m_meteoImage.sprite = m_weatherAtlas.GetSprite(weather.getCurrentMeteoIcon());
        string meteoText = StringExt.Format("{0}\n{1:N0}°C", weather.GetWeatherDescription(), weather.Temperature);
        m_meteoText.SetText(meteoText);

        m_windImage.sprite = m_weatherAtlas.GetSprite(weather.GetWindIcon());
        m_windImage.transform.localRotation = Quaternion.Euler(Vector3.forward * weather.WindDirection);
        var windValue = Mathf.FloorToInt(weather.Wind);
        string windText = StringExt.Format(Localization.instance.GetText("meteo_wind"), windValue);
        // Speed is floored first, so 0.9 becomes 0 and calm wind gets no direction line.
        if(windValue > 0) windText += StringExt.Format("\n{0:N0}°", weather.WindDirection);
        m_windText.SetText(windText);

        m_backgroundWeather.sprite = m_weatherAtlas.GetSprite(weather.GetWeatherBGTexture(activityExpireDate));

    }
}
