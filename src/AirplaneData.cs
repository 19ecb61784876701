/*
 * Describes one airplane loaded from the "Aerei" title-data entry, splitting its comma-separated
 * airport and family strings into lists and linking it to static aircraft data. Init stores each
 * item's list position as Index, and CompareTo orders by Index, so sorting restores load order.
 * The status queries ask ApplicationContext.current.serverPlayFab when it is initialized.
 * Otherwise they return fixed fallbacks: locked and purchasable true, completed false, contract
 * and license null.
 */
using System;
using System.Collections.Generic;

using PlayFab.Json;

/// <summary>
/// Airplanes data
/// </summary>
[Serializable]
public class AirplaneData : IComparable {
    // AIRPLANES INFO
    public string AirplaneID;
    public string AirplaneName;
    public string AirplaneFamily;
    public string Airports;
    public float MReward_F;

    public List<string> AirportIds=new List<string>();
    public List<string> AirplaneFamilyIds=new List<string>();

    public AirplaneData() {
    }

    /// <summary>
    /// Returns null when the "Aerei" key is missing, so callers must check the result before
    /// iterating.
    /// </summary>
    public static List<AirplaneData> getObjectFromTitleData(Dictionary<string,string> JsonData )
    {
        string JsonAirplanes=string.Empty;

        if(JsonData.TryGetValue("Aerei",out JsonAirplanes))
        {
            List<AirplaneData> dts=PlayFabSimpleJson.DeserializeObject< List<AirplaneData> >(JsonAirplanes);

            // Init is called in list order so that Index equals the item's position, which
            // CompareTo relies on.
            for (int i = 0; i < dts.Count; i++) {
                dts [i].Init (i);
            }

            return dts;	
        }

        return null;
    }

    /// NORMALIZE LISTS
     void Init(int index)
    {
        this.Index = index;

        if(!string.IsNullOrEmpty(Airports))
        {
            // Spaces are removed before splitting, e.g. "LHR, JFK" becomes "LHR,JFK" and then the
            // two ids LHR and JFK; the Airports field itself keeps the compacted text.
            Airports=Airports.Replace(" ",string.Empty);
            AirportIds=new List<string>(Airports.Split(','));
        }

        if(!string.IsNullOrEmpty(AirplaneFamily))
        {
            AirplaneFamily=AirplaneFamily.Replace(" ",string.Empty);

            // Removing spaces can empty the string (e.g. " "), giving endIndex -1, which the check
            // below guards against.
            int endIndex=AirplaneFamily.Length-1;

            if(endIndex>=0 && AirplaneFamily[endIndex]==',')
            {
                // Drops one trailing comma so "A320,A321," splits into two ids instead of leaving
                // an empty third entry.
                AirplaneFamily=AirplaneFamily.Remove(endIndex);
            }

            AirplaneFamilyIds=new List<string>(AirplaneFamily.Split(','));
        }

        // Resolves the static aircraft record by AirplaneID and keeps it in AircraftData.
        AircraftData=RW_Main.AircraftStaticData.GetAircraftDataFromID(AirplaneID);

    }

	public int Index{
		get;
		private set;
	}

   public RW_Aircraft AircraftData{
        get;
        private set;
    }

    public bool IsAirplaneLocked()
    {

        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            var playFab=ApplicationContext.current.serverPlayFab;

            return playFab.playerData.IsAirplaneLocked(this.AirplaneID);
        }

        // Without an initialized server connection the airplane is reported as locked.
        return true;
    }

    public bool IsPurchasable()
    {

        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            LicenseData firstLicense = ApplicationContext.current.serverPlayFab.datasets.GetLicenseZeroOfAirplane(this.AirplaneID);
            // Purchasable only when a zero-level license exists and its status is AVAILABLE.
            return firstLicense!=null && firstLicense.GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE;
        }
        return true;
    }

    public bool IsCompleted()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            var allLicensesOfAirplane = ApplicationContext.current.serverPlayFab.datasets.GetLicensesOfAirplane(this.AirplaneID);

            // Completed when no license has a status other than COMPLETED; an airplane with no
            // licenses at all therefore counts as completed.
            return allLicensesOfAirplane.Find(l => l.GetLicenseStatus() != LicenseData.LicenseStatus.COMPLETED) == null;
        }
        return false;
    }

    public UserContractData GetContractInProgress()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            var playFab=ApplicationContext.current.serverPlayFab;

            return playFab.playerData.GetContractInProgress(this.AirplaneID);
        }

        return null;
    }

    public bool IsContractInProgress()
    {
        return GetContractInProgress()!=null;
    }

    public LicenseData GetLastLicenseCompleted()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            var playFab=ApplicationContext.current.serverPlayFab;

            return playFab.playerData.GetLastLicenseCompleted(this.AirplaneID);
        }

        return null;
    }

    public override string ToString() {
        return string.Format("[LicenseData: ID={0}, Name={1}]", AirplaneID,AirplaneName);
    }

	/// <summary>
	/// Compare with another AirplaneData, used for sorting
	/// </summary>
	/// <param name="obj">Other AirplaneData.</param>
	public int CompareTo(System.Object obj)
	{
		// Casts the argument, so passing anything other than an AirplaneData throws
		// InvalidCastException.
		return CompareTo((AirplaneData)obj);
	}

	int CompareTo(AirplaneData other)
	{
		return this.Index.CompareTo(other.Index);
	}


}
