/*
 * A static catalogue of aircraft types, filled once by the static constructor. Each entry has a
 * string id and one or more equipment code prefixes. Lookups go by exact code, then by the code's
 * first two characters, by id, by a number parsed from a license string, or at random. The entries
 * share the same capacity, load, icon, product id and flags, and differ in id, prefixes and title.
 * Description texts come from localization keys built from the id.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;
public class AircraftsData
{
    /// <summary>
    /// These ids are the keys for GetAircraftDataFromID and the prefix of each localization key.
    /// </summary>
    public const string B146 = "B146";
    public const string A300 = "A300";
    public const string A310 = "A310";
    public const string A320 = "A320";
    public const string A330 = "A330";
    public const string A340 = "A340";
    public const string A350 = "A350";
    public const string A380 = "A380";
    public const string B717 = "B717";
    public const string B737 = "B737";
    public const string B747 = "B747";
    public const string B757 = "B757";
    public const string B767 = "B767";
    public const string B777 = "B777";
    public const string B787 = "B787";
    public const string BM80 = "BM80";
    public const string BM90 = "BM90";
    public const string AT42 = "AT42";
    public const string AT72 = "AT72";
    public const string CRJ9 = "CRJ9";
    public const string DHC8 = "DHC8";
    public const string E140 = "E140";
    public const string E170 = "E170";
    public const string E190 = "E190";
    public const string S340 = "S340";

    /// <summary>
    /// Insertion order sets the list indices that the license lookup uses. It is also the order
    /// FirstOrDefault searches in, so when two entries share a code, the earlier one wins.
    /// </summary>
    static AircraftsData()
    {
        Aircraft.Add(new AircraftData(S340, "SF3", 330, 43000, "Saab 340", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(E140, "ER", 330, 43000, "Embraer 140", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(AT42, "AT4,ATR,ATZ", 330, 43000, "ATR 42", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(CRJ9, "CR", 330, 43000, "Canadair Regional Jet", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(AT72, "AT7,ATF", 330, 43000, "ATR 72", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(E170, "E7", 330, 43000, "Embraer 170", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(DHC8, "DH", 330, 43000, "Bombardier DHC8", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(B146, "14", 330, 43000, "BAE Systems 146", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(E190, "E9,EM", 330, 43000, "Embraer 190", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(B717, "71", 330, 43000, "Boeing B717", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(BM80, "M8", 330, 43000, "Boeing MD80", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(A310, "31", 330, 43000, "Airbus A310", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(BM90, "M9", 330, 43000, "Boeing MD90", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(B737, "73,7S", 330, 43000, "Boeing B737", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(A320, "32", 330, 43000, "Airbus A320", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(B757, "75", 330, 43000, "Boeing B757", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(A300, "AB", 330, 43000, "Airbus A300", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(B767, "76", 330, 43000, "Boeing B767", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(A330, "33", 330, 43000, "Airbus A330", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(B777, "77", 330, 43000, "Boeing B777", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(A340, "34", 330, 43000, "Airbus A340", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(B787, "78", 330, 43000, "Boeing B787", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(A350, "35", 330, 43000, "Airbus A350", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(B747, "74", 330, 43000, "Boeing B747", "FS_AIRPLANE_ICON_R340", 1, false, true));
        Aircraft.Add(new AircraftData(A380, "38", 330, 43000, "Airbus A380", "FS_AIRPLANE_ICON_R340", 1, false, true));

    }

    /// <summary>
    /// Static field initializers run before the static constructor body, so the list already exists
    /// when the constructor adds to it.
    /// </summary>
    public static List<AircraftData> Aircraft = new List<AircraftData>();

    public class AircraftData
    {
        public float takeoffSpeed = 77;
        public float landingSpeed = 67;
        public float takeoffRampTime = 300f;
        public float landingRampTime = 900f;
        public float CruiseAltitude = 11000;
        public float shortCruiseAltitude = 7000;

        /// <summary>
        /// Looked up on every read, using the key id + "_DESCRIPTION".
        /// </summary>
        public string Description { get { return Localization.Get(id + "_DESCRIPTION"); }private set{ Description = value; } }
        public string SubDescription { get { return Localization.Get(id + "_SUBDESCRIPTION"); } private set { SubDescription = value; } }
        public string id, icao;
        /// <summary>
        /// Split from a comma-separated string, so "AT4,ATR,ATZ" becomes three codes.
        /// </summary>
        public string[] EquipmentIataPrefix;
        public LicenseData LicenseData;
        public string Title, icon;
        public int productId, maxKgLoad, maxPax;
        public bool isNew, isHD;

        /// <summary>
        /// Speeds, ramp times and altitudes are not parameters here, so every entry keeps the field
        /// defaults.
        /// </summary>
        public AircraftData(string id,string EquipmentIataPrefix, int MaxPassengers, int MaxKgLoad, string title, string icon, int pid, bool _isNew, bool _isHD)
        {
            this.id = id;
            this.EquipmentIataPrefix = EquipmentIataPrefix.Split(',');
            this.Title = title;
            this.icon = icon;
            this.productId = pid;
            this.maxPax = MaxPassengers;
            this.maxKgLoad = MaxKgLoad;
            this.isNew = _isNew;
            this.isHD = _isHD;
        }
    }

    public static AircraftData GetAircraftDataFromIataCode(string iataCode)
    {
        // Contains on the array tests whole elements for equality, not prefixes. "7S" matches an
        // entry only if the array holds "7S" itself.
        var data = Aircraft.FirstOrDefault(a => a.EquipmentIataPrefix.Contains(iataCode));
        if (data == null)
        {
            // Falls back to the first two characters, so "738" finds the entry listing "73". A
            // code shorter than two characters makes Substring throw.
            data = Aircraft.FirstOrDefault(a => a.EquipmentIataPrefix.Contains(iataCode.Substring(0, 2)));
            if (data == null)
            {
                Debug.LogError("Aircraft iata code not found " + iataCode);
                return null;
            }
        }
        return data;

    }
    public static AircraftData GetAircraftDataFromID(string ID)
    {
        // An exact, case-sensitive comparison.
        var aData = Aircraft.FirstOrDefault(ad => ad.id == ID);
        if (aData == null)
        {
            Debug.LogError("Aircraft id code not found " + ID);
            return null;
        }
        return aData;
    }
    public static string DebugGetAircraftDataFromLicenseID(string licenseID)
    {
        // Takes the text between the first character and the first underscore, so "L3_x" gives "3"
        // and index 2. Without an underscore, IndexOf returns -1 and Substring throws.
        string indexString = licenseID.Substring(1, licenseID.IndexOf("_") - 1);
        int index = int.Parse(indexString) - 1;
        AircraftData data = Aircraft.GetAt(index);
        // When no entry comes back, the B737 id is returned instead of null.
        if (data == null)
        {
            Debug.Log("Aircraft at index " + index + " not found. License" + licenseID + " fallback on B737");
            return B737;
        }
        else
            return data.id;
    }

    public static AircraftData GetRandomAircraft()
    {
        // The int overload excludes Count, so every index from 0 to Count - 1 can be chosen.
        return Aircraft[Random.Range(0, Aircraft.Count)];
    }

}
