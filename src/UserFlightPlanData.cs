/*
 * Plain serializable record of a planned flight, filled either through the full constructor or by
 * deserializing one JSON object.
 */
using PlayFab.Json;

[System.Serializable]
public class UserFlightPlanData
{
	#region Fields

    public string FlightID = string.Empty;	
    public string LicenseID = string.Empty;
    public string AirplaneID = string.Empty;
    public RW_FlightActivityType ActivityType;
	public string DepartureAirport = string.Empty;
    public string ArrivalAirport = string.Empty;
    public int StartDate;
    public int ApproximateDuration;
    public bool Simulation;

	#endregion


	#region Constructor

    /// <summary>
    /// Leaves the field initializers in place: empty identifier and airport strings, zero start
    /// date and duration, false Simulation and the enum's zero value.
    /// </summary>
    public UserFlightPlanData() { }

    public UserFlightPlanData(string flightID, string licenseID, string airplaneID, RW_FlightActivityType activityType, string departureAirport, string arrivalAirport, int startDate, int aprroximateDuration, bool simulationMode) 
	{
        FlightID = flightID;
        LicenseID = licenseID;
        AirplaneID = airplaneID;
        ActivityType = activityType;
        DepartureAirport = departureAirport;
        ArrivalAirport = arrivalAirport;
        StartDate = startDate;
        ApproximateDuration = aprroximateDuration;
        Simulation = simulationMode;        
	}

	#endregion

	#region Public and protected methods

	/// <summary>
	/// Null or empty input returns null rather than an empty plan, so callers must check the result
	/// before reading any field.
	/// </summary>
	public static UserFlightPlanData getObjectFromTitleData(string JsonData)
	{
		if (string.IsNullOrEmpty(JsonData))
			return null;
			
		var userFlight = PlayFabSimpleJson.DeserializeObject<UserFlightPlanData>(JsonData);
		return userFlight;
	}

	public override string ToString() {
		// Reports only the three identifiers; airports, timing and simulation mode are left out.
		return StringExt.Format("[UserLicenseData: FligthID={0}, LicenseID={1}, AirplaneID={2}]", FlightID, LicenseID, AirplaneID);
	}

	#endregion

}
