/*
 * Serializable summary of a flight activity: its type, airport ident, challenge type and
 * normalized difficulty.
 */
using System;

[Serializable]
public class FlightActivity_Simple
{
	public bool IsChallenge
	{
		get
		{
			return this.ChallengeType > RW_ChallengeType.INVALID;
		}
	}

	public FlightActivity_Simple()
	{
	}

	/// <summary>
	/// Copies the type, airport ident and difficulty from the activity; ChallengeType keeps its
	/// default value.
	/// </summary>
	public FlightActivity_Simple(RW_FlightActivity activity)
	{
		this.Type = activity.Type;
		this.AirportID = activity.ActivtyAirport.Ident;
		this.NormalizedDifficulty = activity.NormalizedDifficulty;
	}

	public RW_FlightActivityType Type;

	public RW_ChallengeType ChallengeType;

	public string AirportID;

	public float NormalizedDifficulty;
}
