/*
 * Builds RW_Flight records and exam flight activities from slots, license data and tutorial
 * configs. The CreateFlight overloads all end in the departure/arrival version. That version fills
 * codes, runways, aircraft and times from one UTC instant, read as either departure or arrival.
 * CreateAirportTraffic builds background traffic by cycling loaded flights through
 * CopyShiftFlight. CreateLicenseActivity uses both, and replaces RW_Main.Flights when the config
 * asks for traffic.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MissionHelper
{
	/// <summary>
	/// Rebuilds a flight from saved slot data. ExpireDate is moved 4 minutes later for landing
	/// activities and 10 minutes later for takeoff-complete or flight-complete ones; it then
	/// becomes the arrival instant for landings and the departure instant otherwise.
	/// </summary>
	public static RW_Flight CreateFlight(UserSlotData slot)
	{
		DateTime dateTime = slot.ExpireDate.ToSystemDateTime();
		if (RW_FlightActivityEnum.IsLanding(slot.ActivityType))
		{
			dateTime = dateTime.AddMinutes(4.0);
		}
		else if (slot.ActivityType == RW_FlightActivityType.TAKEOFF_COMPLETE || slot.ActivityType == RW_FlightActivityType.FLIGHT_COMPLETE)
		{
			dateTime = dateTime.AddMinutes(10.0);
		}
		RW_Flight rw_Flight = MissionHelper.CreateFlight(slot.AirplaneID, slot.DepartureAirport, slot.ArrivalAirport, dateTime, RW_FlightActivityEnum.IsLanding(slot.ActivityType));
		// The generated ID, flight number, carrier and runway picks are overwritten with the
		// slot's saved values.
		rw_Flight.flightID = slot.FlightID;
		rw_Flight.flightNumber = slot.FlightNumber;
		rw_Flight.carrierFsCode = slot.CarrierID;
		rw_Flight.landingRunwayIndex = slot.LandingRWIndex;
		rw_Flight.takeoffRunwayIndex = slot.TakeOffRWIndex;
		// Local terminal dates are recomputed from the slot's stored hour offsets, replacing the
		// longitude-based ones that CreateFlight set.
		rw_Flight.departureTerminalDateLocal = rw_Flight.departureTerminalDate.AddHours((double)slot.DepartureAirportTZOffset);
		rw_Flight.arrivalTerminalDateLocal = rw_Flight.arrivalTerminalDate.AddHours((double)slot.ArrivalAirportTZOffset);
		return rw_Flight;
	}

	/// <summary>
	/// Pairs the given airport with a random airport the aircraft can reach; the given airport is
	/// the arrival when IsLanding is true, otherwise the departure.
	/// </summary>
	public static RW_Flight CreateFlight(string AircraftID, string Airport, DateTime DateTimeUTC, bool IsLanding)
	{
		RW_Airport airport = RW_Main.GetAirport(Airport);
		RW_Aircraft aircraftDataFromID = RW_Main.AircraftStaticData.GetAircraftDataFromID(AircraftID);
		RW_Airport randomReachableAirport = RW_Main.GetRandomReachableAirport(aircraftDataFromID, airport);
		if (IsLanding)
		{
			return MissionHelper.CreateFlight(AircraftID, randomReachableAirport.Ident, airport.Ident, DateTimeUTC, IsLanding);
		}
		return MissionHelper.CreateFlight(AircraftID, airport.Ident, randomReachableAirport.Ident, DateTimeUTC, IsLanding);
	}

	/// <summary>
	/// The flight ID joins aircraft, departure, arrival and timestamp with underscores, and the
	/// runway random is seeded from the new flight's hash code.
	/// </summary>
	public static RW_Flight CreateFlight(string AircraftID, string Departure, string Arrival, DateTime DateTimeUTC, bool TimeLanding)
	{
		RW_Airport airport = RW_Main.GetAirport(Departure);
		RW_Airport airport2 = RW_Main.GetAirport(Arrival);
		RW_Flight rw_Flight = new RW_Flight();
		string text = StringExt.Format("{0}_{1}_{2}_{3}", new object[]
		{
			AircraftID,
			Departure,
			Arrival,
			DateTimeUTC.ToTimeStamp()
		});
		rw_Flight.flightID = text;
		System.Random random = new System.Random(rw_Flight.GetHashCode());
		rw_Flight.carrierFsCode = StaticConf.FakeData.GetRandomFakeAirlineCode(random);
		rw_Flight.flightNumber = MissionHelper.GetFakeFlightNumber();
		rw_Flight.departureAirportFsCode = airport.IataCode;
		rw_Flight.arrivalAirportFsCode = airport2.IataCode;
		rw_Flight.tailNumber = "R";
		// Each runway index is drawn from [0, count) of the active landing or takeoff runway list,
		// or is 0 when the airport has no AirportDetail.
		rw_Flight.landingRunwayIndex = ((rw_Flight.arrivalAirport.AirportDetail != null) ? random.Next(0, rw_Flight.arrivalAirport.AirportDetail.ActiveLandingRunwayList.Count) : 0);
		rw_Flight.takeoffRunwayIndex = ((rw_Flight.departureAirport.AirportDetail != null) ? random.Next(0, rw_Flight.departureAirport.AirportDetail.ActiveTakeoffRunwayList.Count) : 0);
		rw_Flight.departureTerminal = string.Empty;
		rw_Flight.arrivalTerminal = string.Empty;
		rw_Flight.Aircraft = RW_Main.AircraftStaticData.GetAircraftDataFromID(AircraftID);
		rw_Flight.scheduledEquipmentIataCode = rw_Flight.Aircraft.ID;
		// Estimated after Aircraft and both airport codes have been set.
		rw_Flight.flightTime = rw_Flight.CalculateEstimatedFlightDuration();
		// TimeLanding treats DateTimeUTC as the arrival. Example: flightTime 3600 at 12:00 gives
		// departure 11:00 and arrival 12:00, so the terminal dates are 10:50 and 12:10. Otherwise
		// 12:00 is the departure and the arrival is 13:00.
		if (TimeLanding)
		{
			rw_Flight.departureDate = DateTimeUTC.AddSeconds((double)(-(double)rw_Flight.flightTime));
			rw_Flight.arrivalDate = DateTimeUTC;
		}
		else
		{
			rw_Flight.departureDate = DateTimeUTC;
			rw_Flight.arrivalDate = DateTimeUTC.AddSeconds((double)rw_Flight.flightTime);
		}
		rw_Flight.departureTerminalDate = rw_Flight.departureDate.AddMinutes(-10.0);
		rw_Flight.arrivalTerminalDate = rw_Flight.arrivalDate.AddMinutes(10.0);
		// Local terminal times come from each airport's longitude, not from a stored offset.
		rw_Flight.departureTerminalDateLocal = rw_Flight.departureTerminalDate.UtcToTimeZone(rw_Flight.departureAirport.Longitude);
		rw_Flight.arrivalTerminalDateLocal = rw_Flight.arrivalTerminalDate.UtcToTimeZone(rw_Flight.arrivalAirport.Longitude);
		return rw_Flight;
	}

	/// <summary>
	/// Returns all landings, then all takeoffs, not sorted by time. They cover Minutes10 blocks of
	/// ten minutes from DateTimeUTC and are copied from RW_Main.LoadedFlights that arrive at or
	/// leave Airport. When no loaded flight matches, that half adds nothing.
	/// </summary>
	public static List<RW_Flight> CreateAirportTraffic(string Airport, DateTime DateTimeUTC, int landingsPer10Mins, int takeoffPer10Mins, int Minutes10)
	{
		List<RW_Flight> list = new List<RW_Flight>();
		if (landingsPer10Mins > 0 || takeoffPer10Mins > 0)
		{
			if (landingsPer10Mins > 0)
			{
				// Spacing in seconds: 3 landings per 10 minutes gives 200, so the slots are 0, 200
				// and 400 seconds into each block.
				float landingInterval = 600f / (float)landingsPer10Mins;
				List<RW_Flight> list2 = RW_Main.LoadedFlights.Values.ToList<RW_Flight>().FindAll((RW_Flight a) => a.arrivalAirport.Ident == Airport);
				if (list2.Count > 0)
				{
					int landingSourceIndex = 0;
					for (int i = 0; i < Minutes10; i++)
					{
						for (int j = 0; j < landingsPer10Mins; j++)
						{
							DateTime dateTimeUTC = DateTimeUTC.AddMinutes((double)(i * 10)).AddSeconds((double)(landingInterval * (float)j));
							// Source flights are reused round-robin: with 2 sources and 3 slots
							// per block, the order over two blocks is 0, 1, 0, 1, 0, 1.
							list.Add(MissionHelper.CopyShiftFlight(list2[landingSourceIndex], dateTimeUTC, true));
							landingSourceIndex++;
							if (landingSourceIndex == list2.Count)
							{
								landingSourceIndex = 0;
							}
						}
					}
				}
			}
			if (takeoffPer10Mins > 0)
			{
				float takeoffInterval = 600f / (float)takeoffPer10Mins;
				List<RW_Flight> list3 = RW_Main.LoadedFlights.Values.ToList<RW_Flight>().FindAll((RW_Flight a) => a.departureAirport.Ident == Airport);
				if (list3.Count > 0)
				{
					int takeoffSourceIndex = 0;
					for (int k = 0; k < Minutes10; k++)
					{
						for (int l = 0; l < takeoffPer10Mins; l++)
						{
							DateTime dateTimeUTC2 = DateTimeUTC.AddMinutes((double)(k * 10)).AddSeconds((double)(takeoffInterval * (float)l));
							list.Add(MissionHelper.CopyShiftFlight(list3[takeoffSourceIndex], dateTimeUTC2, false));
							takeoffSourceIndex++;
							if (takeoffSourceIndex == list3.Count)
							{
								takeoffSourceIndex = 0;
							}
						}
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Traffic for the departure airport, timed from departureDateTimeUTC, comes first, followed by
	/// traffic for the arrival airport.
	/// </summary>
	public static List<RW_Flight> CreateAirportTraffic(string departureAirport, string arrivalAirport, DateTime departureDateTimeUTC, DateTime arrivalDateTimeUTC, int landingsPer10Mins, int takeoffPer10Mins, int Minutes10)
	{
		List<RW_Flight> list = new List<RW_Flight>();
		list = MissionHelper.CreateAirportTraffic(departureAirport, departureDateTimeUTC, landingsPer10Mins, takeoffPer10Mins, Minutes10);
		list.AddRange(MissionHelper.CreateAirportTraffic(arrivalAirport, arrivalDateTimeUTC, landingsPer10Mins, takeoffPer10Mins, Minutes10));
		return list;
	}

	/// <summary>
	/// Copies the route, carrier, runway and timing fields but gives a new random flight number. It
	/// then re-times the copy like CreateFlight, with 600-second terminal margins and
	/// longitude-based local dates read after the airport codes are copied.
	/// </summary>
	public static RW_Flight CopyShiftFlight(RW_Flight origin, DateTime DateTimeUTC, bool timeLanding)
	{
		RW_Flight rw_Flight = new RW_Flight();
		rw_Flight.flightID = origin.flightID;
		rw_Flight.Coordinate = origin.Coordinate;
		rw_Flight.carrierFsCode = origin.carrierFsCode;
		rw_Flight.flightNumber = MissionHelper.GetFakeFlightNumber();
		rw_Flight.departureAirportFsCode = origin.departureAirportFsCode;
		rw_Flight.arrivalAirportFsCode = origin.arrivalAirportFsCode;
		rw_Flight.tailNumber = origin.tailNumber;
		rw_Flight.departureTerminal = origin.departureTerminal;
		rw_Flight.arrivalTerminal = origin.arrivalTerminal;
		rw_Flight.flightTime = origin.flightTime;
		rw_Flight.scheduledEquipmentIataCode = origin.scheduledEquipmentIataCode;
		rw_Flight.landingRunwayIndex = origin.landingRunwayIndex;
		rw_Flight.takeoffRunwayIndex = origin.takeoffRunwayIndex;
		if (timeLanding)
		{
			rw_Flight.departureDate = DateTimeUTC.AddSeconds((double)(-(double)origin.flightTime));
			rw_Flight.arrivalDate = DateTimeUTC;
		}
		else
		{
			rw_Flight.departureDate = DateTimeUTC;
			rw_Flight.arrivalDate = DateTimeUTC.AddSeconds((double)origin.flightTime);
		}
		rw_Flight.departureTerminalDate = rw_Flight.departureDate.AddSeconds(-600.0);
		rw_Flight.arrivalTerminalDate = rw_Flight.arrivalDate.AddSeconds(600.0);
		rw_Flight.departureTerminalDateLocal = rw_Flight.departureTerminalDate.UtcToTimeZone(rw_Flight.departureAirport.Longitude);
		rw_Flight.arrivalTerminalDateLocal = rw_Flight.arrivalTerminalDate.UtcToTimeZone(rw_Flight.arrivalAirport.Longitude);
		return rw_Flight;
	}

	/// <summary>
	/// Shifts every date, the local terminal dates included, by the same number of seconds without
	/// recomputing them; flightTime and the route stay as in origin.
	/// </summary>
	public static RW_Flight CopyShiftFlight(RW_Flight origin, int secondsOffset)
	{
		return new RW_Flight
		{
			flightID = origin.flightID,
			Coordinate = origin.Coordinate,
			carrierFsCode = origin.carrierFsCode,
			flightNumber = MissionHelper.GetFakeFlightNumber(),
			departureAirportFsCode = origin.departureAirportFsCode,
			arrivalAirportFsCode = origin.arrivalAirportFsCode,
			tailNumber = origin.tailNumber,
			departureTerminal = origin.departureTerminal,
			arrivalTerminal = origin.arrivalTerminal,
			flightTime = origin.flightTime,
			scheduledEquipmentIataCode = origin.scheduledEquipmentIataCode,
			landingRunwayIndex = origin.landingRunwayIndex,
			takeoffRunwayIndex = origin.takeoffRunwayIndex,
			departureDate = origin.departureDate.AddSeconds((double)secondsOffset),
			arrivalDate = origin.arrivalDate.AddSeconds((double)secondsOffset),
			departureTerminalDate = origin.departureTerminalDate.AddSeconds((double)secondsOffset),
			arrivalTerminalDate = origin.arrivalTerminalDate.AddSeconds((double)secondsOffset),
			departureTerminalDateLocal = origin.departureTerminalDateLocal.AddSeconds((double)secondsOffset),
			arrivalTerminalDateLocal = origin.arrivalTerminalDateLocal.AddSeconds((double)secondsOffset)
		};
	}

	private static string GetFakeFlightNumber()
	{
		// Zero-padded to five digits, so 42 becomes 00042.
		return string.Format("{0:D5}", Randomizer.Range(0, 99999));
	}

	/// <summary>
	/// Builds an exam activity for a license. The scripted tutorial setup is used when the license
	/// has a tutorial ID, unless the server is ready and the player's first completed license for
	/// this skill is a different one. Otherwise a random live flight is generated.
	/// </summary>
	public static RW_FlightActivity CreateLicenseActivity(LicenseData licenseData)
	{
		RW_Flight rw_Flight = null;
		RW_FlightActivity rw_FlightActivity = null;
		SkillData skill = licenseData.Skill;
		int tutorialId = licenseData.GetLicenseTutorialID();
		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			UserLicenseData firstLicenseCompleted = ApplicationContext.current.serverPlayFab.playerData.GetFirstLicenseCompleted(skill);
			bool hasCompletedLicense = firstLicenseCompleted != null;
			if (hasCompletedLicense && firstLicenseCompleted.License != licenseData)
			{
				tutorialId = -1;
			}
		}
		if (tutorialId != -1)
		{
			TutorialConfig tutorialConfig = TutorialConfigs.GetTutorialConfig(tutorialId);
			rw_Flight = MissionHelper.CreateFlight(licenseData.AirplaneID, tutorialConfig.departureAirportIcao, tutorialConfig.arrivalAirportIcao, tutorialConfig.actvityUtcTime, tutorialConfig.isLanding);
			rw_Flight.landingRunwayIndex = tutorialConfig.landingRunwayIndex;
			rw_Flight.takeoffRunwayIndex = tutorialConfig.takeoffRunwayIndex;
			rw_FlightActivity = new RW_FlightActivity(rw_Flight, tutorialConfig.actvityType);
			DateTime dateTime = tutorialConfig.isLanding ? rw_Flight.arrivalDate : rw_Flight.departureDate;
			// Expiry is the flight's arrival or departure, matching isLanding, shifted by the
			// config's minutesOffset.
			rw_FlightActivity.ExpireDate = dateTime.AddMinutes((double)tutorialConfig.minutesOffset);
			rw_FlightActivity.LevelClass = tutorialConfig.missionType;
			rw_FlightActivity.NormalizedDifficulty = 0f;
			rw_FlightActivity.Warnings[skill.ClassEnum] = (RW_FlightActivity.WarningLevel)skill.Level;
			rw_FlightActivity.LevelName = "Mission";
			rw_FlightActivity.SetAsExam(licenseData);
			if (tutorialConfig.takeoffPer10Mins > 0 || tutorialConfig.landingsPer10Mins > 0)
			{
				// Three ten-minute blocks of traffic starting at ExpireDate replace
				// RW_Main.Flights.
				RW_Main.Flights = MissionHelper.CreateAirportTraffic(rw_FlightActivity.ActivtyAirport.Ident, rw_FlightActivity.ExpireDate, tutorialConfig.landingsPer10Mins, tutorialConfig.takeoffPer10Mins, 3);
			}
		}
		else
		{
			TutorialConfig tutorialConfig2 = TutorialConfigs.GetTutorialConfig(licenseData.Skill);
			// Seeded from the license ID's hash; the airport, the partner airport and the hour are
			// all drawn from this seed.
			int hashCode = licenseData.LicenseID.GetHashCode();
			System.Random random = new System.Random(hashCode);
			RW_FlightActivityType rw_FlightActivityType = tutorialConfig2.actvityType;
			List<RW_Airport> userAirportsPlayable = ApplicationContext.current.serverPlayFab.playerData.userAirportsPlayable;
			string ident = userAirportsPlayable.GetRandom(random).Ident;
			RW_Airport randomReachableAirport = RW_Main.GetRandomReachableAirport(licenseData.AirplaneID, ident, random);
			// Removes the current hour count and adds a random one: at 15:20 UTC a draw of 7 gives
			// 07:20 on the same day.
			DateTime dateTime2 = RW_Main.TimeUtc.AddHours((double)(-RW_Main.TimeUtc.Hour + random.Next(0f, 24f)));
			bool isLanding = tutorialConfig2.isLanding;
			// The deflate skill always runs as a landing, whatever the config says.
			if (skill.SkillID == "deflate")
			{
				rw_FlightActivityType = RW_FlightActivityType.LANDING;
				isLanding = true;
			}
			// The playable airport is passed as the arrival and the reachable one as the
			// departure; isLanding only decides which end dateTime2 fixes.
			rw_Flight = MissionHelper.CreateFlight(licenseData.AirplaneID, randomReachableAirport.Ident, ident, dateTime2, isLanding);
			rw_FlightActivity = new RW_FlightActivity(rw_Flight, rw_FlightActivityType);
			if (licenseData.Skill.ClassEnum == SkillData.SkillClass.Communications && StaticConf.Skill.IsAltitudeOrAutopilot(licenseData.Skill) && RW_FlightActivityEnum.IsLanding(rw_FlightActivityType))
			{
				// Communications exams for altitude or autopilot skills that are landings expire
				// 1.7 minutes, about 102 seconds, earlier.
				rw_FlightActivity.ExpireDate = rw_FlightActivity.ExpireDate.AddMinutes(-1.7000000476837158);
			}
			rw_FlightActivity.LevelClass = typeof(Level_Live);
			rw_FlightActivity.NormalizedDifficulty = 0f;
			rw_FlightActivity.Warnings[skill.ClassEnum] = (RW_FlightActivity.WarningLevel)skill.Level;
			rw_FlightActivity.LevelName = "Mission";
			rw_FlightActivity.SetAsExam(licenseData);
			if (tutorialConfig2.takeoffPer10Mins > 0 || tutorialConfig2.landingsPer10Mins > 0)
			{
				// Traffic on this path starts ten minutes before ExpireDate and spans 30 minutes.
				RW_Main.Flights = MissionHelper.CreateAirportTraffic(rw_FlightActivity.ActivtyAirport.Ident, rw_FlightActivity.ExpireDate.AddMinutes(-10.0), tutorialConfig2.landingsPer10Mins, tutorialConfig2.takeoffPer10Mins, 3);
			}
		}
		return rw_FlightActivity;
	}
}
