/*
 * Holds the player's flight list filters and sort order, compares them field by field, and stores
 * them in PlayerPrefs under the key constants. LoadStoredDataOrDefault reads each value with a
 * fallback when its key is missing, StoreData writes them back, and InitWithDefaults sets defaults
 * without reading storage. Booleans are stored as 1 or 0, and the selected airplane indexes take
 * one numbered key per slot. Loading, storing and the default selection all need an initialized
 * server, because the slot count and default indexes come from its datasets and player data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct FlightActivityFilterData {

	/// <summary>
	/// The airplane selection passes when each list contains every index of the other. For example,
	/// {1,2} == {1} and {1} == {1,2} are both false. Both lists must be non-null.
	/// </summary>
	public static bool operator == (FlightActivityFilterData obj, FlightActivityFilterData other) {
		// Every flag, duration and the sort order must match; the airplane indexes are compared by
		// membership, so their order does not matter.
		return
			obj.activityLanding == other.activityLanding &&
			obj.activityCompleteLanding == other.activityCompleteLanding &&
			obj.activityCustomLanding == other.activityCustomLanding &&
			obj.activityCustomLandingMaxDurationMins == other.activityCustomLandingMaxDurationMins &&
			
			obj.activityTakeOff == other.activityTakeOff &&
			obj.activityCompleteTakeOff == other.activityCompleteTakeOff &&
			obj.activityCustomTakeOff == other.activityCustomTakeOff &&
			obj.activityCustomTakeOffMaxDurationMins == other.activityCustomTakeOffMaxDurationMins &&
			
			obj.activityCustomFlight == other.activityCustomFlight &&
			obj.activityCustomFlightMaxDurationMins == other.activityCustomFlightMaxDurationMins &&
			
			obj.filtersSelectedAirplanesIdxs.ContainsAll(other.filtersSelectedAirplanesIdxs.ToArray()) &&
			other.filtersSelectedAirplanesIdxs.ContainsAll(obj.filtersSelectedAirplanesIdxs.ToArray()) &&
			obj.filtersAvailableFlights == other.filtersAvailableFlights &&
			obj.filtersBookableFlights == other.filtersBookableFlights &&
			
			obj.sorting == other.sorting;
	}
	public static bool operator != (FlightActivityFilterData obj, FlightActivityFilterData other) {
		return !(obj == other);
	}
	
	/// <summary>
	/// Only a boxed FlightActivityFilterData can be equal; any other object, null included, gives
	/// false.
	/// </summary>
	public override bool Equals (object obj) {
		if (obj is FlightActivityFilterData) {
			FlightActivityFilterData otherObj = (FlightActivityFilterData)obj;
			return this == otherObj;
		}
		else {
			return false;
		}
	}
	public override int GetHashCode () {
		return base.GetHashCode();
	}

	const string A_L						= "activityLanding";
	const string A_COMP_L					= "activityCompleteLanding";
	const string A_CUST_L					= "activityCustomLanding";
	const string A_CUST_L_MINS				= "activityCustomLandingMaxDurationMins";
	
	const string A_T						= "activityTakeOff";
	const string A_COMP_T					= "activityCompleteTakeOff";
	const string A_CUST_T					= "activityCustomTakeOff";
	const string A_CUST_T_MINS				= "activityCustomTakeOffMaxDurationMins";
	
	const string A_CUST_F					= "activityCustomFlight";
	const string A_CUST_F_MINS				= "activityCustomFlightMaxDurationMins";
	
	/// <summary>
	/// Each airplane slot is stored under this key with its slot number appended, for example
	/// filtersSelectedAirplanesIdxs0.
	/// </summary>
	public const string F_SEL_IDX			= "filtersSelectedAirplanesIdxs";
	public const string F_A					= "filtersAvailableFlights";
	public const string F_B					= "filtersBookableFlights";
	public const string F_BD				= "filtersBookedFlights";	
	public const string S					= "sorting";
	
	//Activity filters
	public bool activityLanding;
	public bool activityCompleteLanding;
	/// <summary>
	/// Each custom activity flag pairs with a maximum duration in minutes; 0 is both the default
	/// and the fallback when nothing is stored.
	/// </summary>
	public bool activityCustomLanding;
	public int activityCustomLandingMaxDurationMins;
	
	public bool activityTakeOff;
	public bool activityCompleteTakeOff;
	public bool activityCustomTakeOff;
	public int activityCustomTakeOffMaxDurationMins;
	
	public bool activityCustomFlight;
	public int activityCustomFlightMaxDurationMins;
	
	// Flight filters
	public List<int> filtersSelectedAirplanesIdxs;
	public bool filtersAvailableFlights;
	public bool filtersBookableFlights;

	//Sorting
	public FlightActivityFilterDataSorting sorting;

	/// <summary>
	/// The index list is copied, so changing the copy's selection leaves the original alone; the
	/// source's list must not be null.
	/// </summary>
	public FlightActivityFilterData ( FlightActivityFilterData other ) {
		this.activityCompleteLanding	= other.activityCompleteLanding;
		this.activityCompleteTakeOff	= other.activityCompleteTakeOff;
		this.activityCustomFlight		= other.activityCustomFlight;
		this.activityCustomFlightMaxDurationMins = other.activityCustomFlightMaxDurationMins;
		this.activityCustomLanding		= other.activityCustomLanding;
		this.activityCustomLandingMaxDurationMins = other.activityCustomLandingMaxDurationMins;
		this.activityCustomTakeOff		= other.activityCustomTakeOff;
		this.activityCustomTakeOffMaxDurationMins = other.activityCustomTakeOffMaxDurationMins;
		this.activityLanding			= other.activityLanding;
		this.activityTakeOff			= other.activityTakeOff;
		
		this.filtersSelectedAirplanesIdxs = new List<int>(other.filtersSelectedAirplanesIdxs);
		this.filtersAvailableFlights	= other.filtersAvailableFlights;
		this.filtersBookableFlights		= other.filtersBookableFlights;
		
		this.sorting = other.sorting;
	}
	
	/// <summary>
	/// Turns on landings, take-offs and both flight filters, turns off the custom activities with
	/// zero minutes, sorts by DATE and selects the player's available airplanes; the flag and
	/// duration values match the fallbacks LoadStoredDataOrDefault uses.
	/// </summary>
	public void InitWithDefaults () {
	
		// Activity filters
		this.activityLanding							= true;
		this.activityCompleteLanding					= true;
		this.activityCustomLanding						= false;
		this.activityCustomLandingMaxDurationMins		= 0;
		
		this.activityTakeOff							= true;
		this.activityCompleteTakeOff					= true;
		this.activityCustomTakeOff						= false;
		this.activityCustomTakeOffMaxDurationMins		= 0;
		
		this.activityCustomFlight						= false;
		this.activityCustomFlightMaxDurationMins		= 0;
		
		// Flight filters
		this.filtersAvailableFlights					= true;
		this.filtersBookableFlights						= true;
		
		//Sorting
		this.sorting = FlightActivityFilterDataSorting.DATE;
		
		// Airplanes
		this.filtersSelectedAirplanesIdxs = GetDefaultAirplanesSelection();
	}

	/// <summary>
	/// Any stored sort value other than 0 loads as enum value 1, so only two sort orders survive a
	/// round trip.
	/// </summary>
	public void LoadStoredDataOrDefault () {
		
		// Activity filters
		this.activityLanding							= PlayerPrefs.GetInt(A_L, 1) == 0 ? false : true;
		this.activityCompleteLanding					= PlayerPrefs.GetInt(A_COMP_L, 1) == 0 ? false : true;
		this.activityCustomLanding						= PlayerPrefs.GetInt(A_CUST_L, 0) == 0 ? false : true;
		this.activityCustomLandingMaxDurationMins		= PlayerPrefs.GetInt(A_CUST_L_MINS, 0);
		
		this.activityTakeOff							= PlayerPrefs.GetInt(A_T, 1) == 0 ? false : true;
		this.activityCompleteTakeOff					= PlayerPrefs.GetInt(A_COMP_T, 1) == 0 ? false : true;
		this.activityCustomTakeOff						= PlayerPrefs.GetInt(A_CUST_T, 0) == 0 ? false : true;
		this.activityCustomTakeOffMaxDurationMins		= PlayerPrefs.GetInt(A_CUST_T_MINS, 0);
		
		this.activityCustomFlight						= PlayerPrefs.GetInt(A_CUST_F, 0) == 0 ? false : true;
		this.activityCustomFlightMaxDurationMins		= PlayerPrefs.GetInt(A_CUST_F_MINS, 0);
		
		// Flight filters
		this.filtersAvailableFlights					= PlayerPrefs.GetInt(F_A, 1) == 0 ? false : true;
		this.filtersBookableFlights						= PlayerPrefs.GetInt(F_B, 1) == 0 ? false : true;
		
		//Sorting
		this.sorting = (FlightActivityFilterDataSorting)(PlayerPrefs.GetInt(S, 0) == 0 ? 0 : 1);

		// Airplanes
		this.filtersSelectedAirplanesIdxs = new List<int>();
		// Reads slots 0 through the airplane count inclusive, so with 3 airplanes four keys are
		// read; a missing slot or one holding -1 adds nothing.
		for (int i = 0; i <= ApplicationContext.current.serverPlayFab.datasets.airplanesData.Count; i++) {
			int pref = PlayerPrefs.GetInt( F_SEL_IDX+i, -1 );
			if( pref != -1 ) {
				this.filtersSelectedAirplanesIdxs.Add(pref);
			}
		}
		
		// default airplanes selection
		if( this.filtersSelectedAirplanesIdxs.Count == 0 ) {
			// An empty stored selection is replaced by the default selection.
			this.filtersSelectedAirplanesIdxs = GetDefaultAirplanesSelection();
		}
	}
	
	/// <summary>
	/// Also assigns the new list to the field, so the call changes this struct as well as returning
	/// the list.
	/// </summary>
	private List<int> GetDefaultAirplanesSelection () {
		filtersSelectedAirplanesIdxs = new List<int>(ApplicationContext.current.serverPlayFab.playerData.GetAvailableAirplaneIndexes());
		return filtersSelectedAirplanesIdxs;
	}

	/// <summary>
	/// Writes every value LoadStoredDataOrDefault reads, with the sort order reduced to 0 or 1 in
	/// the same way.
	/// </summary>
	public void StoreData () {
		
		// Activity filters
		PlayerPrefs.SetInt(A_L,								activityLanding ? 1 : 0);
		PlayerPrefs.SetInt(A_COMP_L,						activityCompleteLanding ? 1 : 0);
		PlayerPrefs.SetInt(A_CUST_L,						activityCustomLanding ? 1 : 0);
		PlayerPrefs.SetInt(A_CUST_L_MINS,					activityCustomLandingMaxDurationMins);
		
		PlayerPrefs.SetInt(A_T,								activityTakeOff ? 1 : 0);
		PlayerPrefs.SetInt(A_COMP_T,						activityCompleteTakeOff ? 1 : 0);
		PlayerPrefs.SetInt(A_CUST_T,						activityCustomTakeOff ? 1 : 0);
		PlayerPrefs.SetInt(A_CUST_T_MINS,					activityCustomTakeOffMaxDurationMins);
		
		PlayerPrefs.SetInt(A_CUST_F,						activityCustomFlight ? 1 : 0);
		PlayerPrefs.SetInt(A_CUST_F_MINS,					activityCustomFlightMaxDurationMins);
		
		// Flight filters
		PlayerPrefs.SetInt(F_A,								filtersAvailableFlights ? 1 : 0);
		PlayerPrefs.SetInt(F_B,								filtersBookableFlights ? 1 : 0);

		//Sorting
		PlayerPrefs.SetInt(S, sorting == 0 ? 0 : 1);
		
		// Airplanes
		for (int i = 0; i <= ApplicationContext.current.serverPlayFab.datasets.airplanesData.Count; i++) {
			// Slots past the end of the list are written as -1 so entries from an older, longer
			// selection are cleared; indexes {4, 7} with 3 airplanes store 4, 7, -1, -1.
			PlayerPrefs.SetInt(F_SEL_IDX+i, i < filtersSelectedAirplanesIdxs.Count ? filtersSelectedAirplanesIdxs[i] : -1);
		}
	}
	
}
