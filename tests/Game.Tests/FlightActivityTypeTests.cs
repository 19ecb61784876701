using System;
using System.Runtime.CompilerServices;
using Xunit;

namespace Game.Tests
{
	public class FlightActivityTypeTests
	{
		/// <summary>Every activity type is a departure or an arrival, and its activity plays at the airport that says so.</summary>
		[Fact]
		public void TakeoffAndLandingHelpersAgreeWithTheActivityAirport()
		{
			RW_Airport departure = new RW_Airport("LIRF", "FCO");
			RW_Airport arrival = new RW_Airport("EGLL", "LHR");
			foreach (RW_FlightActivityType type in Enum.GetValues(typeof(RW_FlightActivityType)))
			{
				// The activity's own constructor needs a whole server session; only its airport rule is under test.
				RW_FlightActivity activity = (RW_FlightActivity)RuntimeHelpers.GetUninitializedObject(typeof(RW_FlightActivity));
				activity.Flight = new RW_Flight { _departureAirport = departure, _arrivalAirport = arrival };
				activity.Type = type;

				Assert.False(type.IsTakeoff() && type.IsLanding(), type.ToString());
				if (type.IsTakeoff())
				{
					Assert.Same(departure, activity.ActivtyAirport);
				}
				if (type.IsLanding())
				{
					Assert.Same(arrival, activity.ActivtyAirport);
					Assert.True(type.HasLanding(), type.ToString());
				}
			}
			Assert.True(RW_FlightActivityType.TAKEOFF_COMPLETE.IsTakeoff());
			Assert.True(RW_FlightActivityType.LANDING_COMPLETE.IsLanding());
			Assert.False(RW_FlightActivityType.FLIGHT_COMPLETE.IsLanding() || RW_FlightActivityType.FLIGHT_COMPLETE.IsTakeoff());
		}
	}
}
