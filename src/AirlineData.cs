/*
 * Holds one airline's code, name and six colour strings, and turns each string into a Unity Color
 * through InitColor. Instances come from the full constructor, from a UserAirlineData via Copy, or
 * in bulk from a JSON list via getObjectFromTitleData. The bulk path deserializes with
 * PlayFabSimpleJson and then calls InitColor on every item. The Color properties are set only
 * inside InitColor, so an object built any other way keeps default colours until InitColor runs.
 */
using System;
using System.Collections.Generic;

using PlayFab.Json;

using UnityEngine;

/// <summary>
/// Airline data
/// </summary>
[Serializable]
public class AirlineData
{
    // AIRLINES INFO
    public string IATA;
    public string Name;
    public string C1;
    public string C2;
    public string C3;
    public string C4;
    public string C5;
    public string C6;

    /// <summary>
    /// Gets the color1.
    /// </summary>
    public Color Color1{ get; private set; }

    /// <summary>
    /// Gets the color2.
    /// </summary>
    public Color Color2{ get; private set; }

    /// <summary>
    /// Gets the color3.
    /// </summary>
    public Color Color3{ get; private set; }

    /// <summary>
    /// Gets the color4.
    /// </summary>
    public Color Color4{ get; private set; }

    /// <summary>
    /// Gets the color5.
    /// </summary>
    public Color Color5{ get; private set; }

    /// <summary>
    /// Gets the color6.
    /// </summary>
    public Color Color6{ get; private set; }


    /// <summary>
    /// Leaves every field and colour at its default, so callers must fill C1 to C6 and call
    /// InitColor before reading Color1 to Color6.
    /// </summary>
    public AirlineData ()
	{
	

	}

    public AirlineData(string iata,string name,string c1,string c2,string c3,string c4,string c5,string c6)
    {
        IATA=iata;
        Name=name;
        C1=c1;
        C2=c2;
        C3=c3;
        C4=c4;
        C5=c5;
        C6=c6;

        // Colours are derived once here; later edits to C1 to C6 are not reflected until InitColor
        // is called again.
        InitColor();
    }

    public AirlineData(UserAirlineData userAirlineData)
    {
        this.Copy(userAirlineData);
    }

    public void Copy(UserAirlineData userAirlineData)
    {
        IATA = userAirlineData.ID;
        Name = userAirlineData.Name;
        C1 = userAirlineData.C1;
        C2 = userAirlineData.C2;
        C3 = userAirlineData.C3;
        C4 = userAirlineData.C1;
        C5 = userAirlineData.C2;
        C6 = userAirlineData.C3;
        InitColor();
    }

    /// <summary>
    /// Overwrites all six Color properties from the current strings through the ToColor extension,
    /// so it can be re-run after the strings change.
    /// </summary>
    public void InitColor(){
        Color1 = C1.ToColor ();
        Color2 = C2.ToColor ();
        Color3 = C3.ToColor ();
        Color4 = C4.ToColor ();
        Color5 = C5.ToColor ();
        Color6 = C6.ToColor ();
    }


    /// <summary>
    /// Looks up the "Airlines" entry of a title-data map; when the key is absent, the freshly made
    /// empty list is returned rather than null.
    /// </summary>
    public static List<AirlineData> getObjectFromTitleData(Dictionary<string,string> JsonData )
    {
        string JsonAirlines=string.Empty;
        List<AirlineData> Airlines=new List<AirlineData>();
        if(JsonData.TryGetValue("Airlines",out JsonAirlines))
        {

            Airlines = PlayFabSimpleJson.DeserializeObject<List<AirlineData>>(JsonAirlines);

            foreach (AirlineData item in Airlines) {
                item.InitColor ();
            }
        }
        return Airlines;
    }


    /// <summary>
    /// A null or empty string skips parsing and yields an empty list, matching the dictionary
    /// overload's behaviour for a missing key.
    /// </summary>
    public static List<AirlineData> getObjectFromTitleData(string JsonAirlines)
    {
        List<AirlineData> Airlines=new List<AirlineData>();
        if(!string.IsNullOrEmpty(JsonAirlines))
        {
            Airlines = PlayFabSimpleJson.DeserializeObject<List<AirlineData>>(JsonAirlines);
            foreach (AirlineData item in Airlines) {
                item.InitColor ();
            }
        }
        return Airlines;
    }

    public override string ToString() {
        return string.Format("[AirlinesData: IATA={0}, Name={1}, C1={2}, C2={3}, C3={4}]", IATA,Name,C1,C2,C3);
    }
}
