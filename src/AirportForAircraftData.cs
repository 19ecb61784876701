/*
 * Bundles everything about one airport as seen for a given aircraft: the airport and its info, a
 * state, the required license and level, open slots, the active contract, offered contracts,
 * unlocked route count and route revenue. The constructor copies all ten arguments into private
 * fields, and read-only properties expose them unchanged with nothing recomputed. Lists and
 * objects are stored by reference, so changes made by whoever passed them in show through the
 * properties.
 */
using System.Collections.Generic;



public class AirportForAircraftData
{
    /// <summary>
    /// Each member has an explicit numeric value, so int casts and stored numbers keep their
    /// meaning even if members are reordered.
    /// </summary>
    public enum AirportState
    {
        NOT_AVAILABLE       = 0,
        LEVEL_REQUIRED      = 1,
        LICENSE_REQUIRED    = 2,
        PURCHASABLE         = 3,
        AVAILABLE           = 4,
        CONTRACT_IN_PROGRESS= 5,
        LOCKED_BY_CONTRACT  = 6,
    }

    /// <summary>
    /// This default is always replaced, because the only constructor assigns the state.
    /// </summary>
    private AirportForAircraftData.AirportState m_airportState = AirportState.NOT_AVAILABLE;
    private RW_Airport m_airport = null;
    private AirportInfo m_airportInfo = null;
    private LicenseData m_reqLicense = null;
    private int m_reqLevel = 0;
    private List<RW_Contract> m_availableContracts = null;
    private List<UserSlotData> m_availableSlots = null;
    private UserContractData m_activeContract = null;
    private int m_unlockedRoutesCount = 0;
    private int m_routesRevenue = 0;

    public AirportForAircraftData(RW_Airport i_airport, AirportInfo i_airportInfo, AirportState i_airportState, LicenseData i_reqLicense, int i_reqLevel, List<UserSlotData> i_availableSlots, UserContractData i_activeContract, List<RW_Contract> i_availableContracts, int i_unlockedRoutesCount, int i_routesRevenue)
	{
        m_airport = i_airport;
        m_airportState = i_airportState;
        m_airportInfo = i_airportInfo;
        m_reqLicense = i_reqLicense;
        m_reqLevel = i_reqLevel;
        m_availableSlots = i_availableSlots;
        m_activeContract = i_activeContract;
        m_availableContracts = i_availableContracts;
        m_unlockedRoutesCount = i_unlockedRoutesCount;
        m_routesRevenue = i_routesRevenue;
	}
    
    public RW_Airport airport
    {
        get { return m_airport; }
    }

    public AirportInfo airportInfo
    {
        get { return m_airportInfo; }
    }

    public AirportState airportState
    {
        get { return m_airportState; }
    }

    public LicenseData reqLicense
    {
        get { return m_reqLicense; }
    }

    /// <summary>
    /// Returns the same list instance passed to the constructor, not a copy.
    /// </summary>
    public List<RW_Contract> availableContracts
    {
        get { return m_availableContracts; }
    }

    public List<UserSlotData> availableSlots
    {
        get { return m_availableSlots; }
    }

    public UserContractData activeContract
    {
        get { return m_activeContract; }
    }

    public int reqLevel
    {
        get { return m_reqLevel; }
    }

    public int unlockedRoutesCount
    {
        get { return m_unlockedRoutesCount; }
    }

    public int routesRevenue
    {
        get { return m_routesRevenue; }
    }
}
