/*
 * Describes a contract: an airplane, a hub and other airports, a list of activities, and the
 * rewards and cost derived from a license and server datasets. The constructor generates the
 * activities from a template and then calls UpdateLicense, which can be called again to reprice
 * the contract for another license. Identity is the concatenation of airplane, hub and sorted
 * other airports, and it feeds ContractID, the cached hash code and Equals. Lists of contracts
 * round-trip through Json.NET.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

[Serializable]
public class RW_Contract
{
	public RW_Contract()
	{
	}

	public RW_Contract(LicenseData license, ContractDetailData template, string airplane, string airportHub, List<string> airportOthers)
	{
		this.TemplateID = template.ContractID;
		this.AirplaneID = airplane;
		this.AirportHubID = airportHub;
		// Copied and sorted, so the same airports given in any order produce the same ContractID
		// and hash.
		this.AirportOthersID = new List<string>(airportOthers);
		this.AirportOthersID.Sort();
		this.ContractID = this.AirplaneID + this.AirportHubID + this.AirportOthersString;
		this.Duration = template.Timer;
		List<string> list = new List<string>(this.AirportOthersID);
		list.Add(this.AirportHubID);
		// Seeded from ContractID's hash and used only for the difficulty draws.
		System.Random random = new System.Random(this.ContractID.GetHashCode());
		this.Reward = 0;
		this.RewardVCP = 0;
		this.RewardAD = 0;
		ServerPlayFab serverPlayFab = ApplicationContext.current.serverPlayFab;
		EmergencyDistributionData emergencyDistributionAt = serverPlayFab.datasets.GetEmergencyDistributionAt(serverPlayFab.playerData.level);
		// Starts at -1 so the first draw is accepted; each later activity is redrawn until its
		// Type differs from the previous one.
		RW_FlightActivityType activityType = (RW_FlightActivityType)(-1);
		for (int i = 0; i < template.Activities; i++)
		{
			FlightActivity_Simple flightActivity_Simple = new FlightActivity_Simple();
			do
			{
				flightActivity_Simple.AirportID = list.GetRandom<string>();
				// The first activity is always at the hub; challenges are drawn only for later
				// activities of multi-activity templates.
				if (i == 0)
				{
					flightActivity_Simple.AirportID = this.AirportHubID;
				}
				flightActivity_Simple.Type = template.GetRandomType(flightActivity_Simple.AirportID == this.AirportHubID);
				if (template.Activities > 1 && i > 0)
				{
					flightActivity_Simple.ChallengeType = template.GetRandomChallenge();
				}
			}
			while (activityType == flightActivity_Simple.Type);
			activityType = flightActivity_Simple.Type;
			flightActivity_Simple.NormalizedDifficulty = emergencyDistributionAt.GetRandomEmergency(random);
			this.Activities.Add(flightActivity_Simple);
		}
		this.UpdateLicense(license);
	}

	/// <summary>
	/// Builds the comma-joined list once and caches it, so edits to AirportOthersID made after that
	/// are not reflected. Example: A and B give "A,B". An empty list leaves the cache empty, and it
	/// is rebuilt on each call.
	/// </summary>
	public string AirportOthersString
	{
		get
		{
			if (string.IsNullOrEmpty(this.m_airportOthersString))
			{
				for (int i = 0; i < this.AirportOthersID.Count; i++)
				{
					this.m_airportOthersString = this.m_airportOthersString + this.AirportOthersID[i] + ",";
				}
				if (!string.IsNullOrEmpty(this.m_airportOthersString))
				{
					this.m_airportOthersString = this.m_airportOthersString.Remove(this.m_airportOthersString.Length - 1);
				}
			}
			return this.m_airportOthersString;
		}
	}

	/// <summary>
	/// Reprices from scratch. Each activity adds its base reward times one plus the difficulty
	/// multiplier, and FLIGHT_COMPLETE adds a flight-time reward. The template multipliers, a
	/// random variation, the ad bonus, the route reward and the cost follow.
	/// </summary>
	public void UpdateLicense(LicenseData license)
	{
		this.LicenseID = license.LicenseID;
		ServerPlayFab serverPlayFab = ApplicationContext.current.serverPlayFab;
		ContractDetailData contractDetail = serverPlayFab.datasets.GetContractDetail(this.TemplateID);
		this.Reward = 0;
		this.RewardVCP = 0;
		System.Random random = new System.Random(this.ContractID.GetHashCode());
		for (int i = 0; i < this.Activities.Count; i++)
		{
			float difficultyMultiplier = 1f + serverPlayFab.datasets.GetFlightMultiplierByDifficultyNormalized(this.Activities[i].NormalizedDifficulty);
			this.Reward += global::UnityEngine.Mathf.RoundToInt((float)license.GetReward(this.Activities[i].Type, this.Activities[i].IsChallenge) * difficultyMultiplier);
			if (this.Activities[i].Type == RW_FlightActivityType.FLIGHT_COMPLETE)
			{
				RW_Airport airport = RW_Main.GetAirport(this.Activities[i].AirportID);
				// The flight runs between the activity airport and the hub, or the first other
				// airport when the activity itself is at the hub.
				string icao = (this.Activities[i].AirportID == this.AirportHubID) ? this.AirportOthersID.First<string>() : this.AirportHubID;
				RW_Airport airport2 = RW_Main.GetAirport(icao);
				RW_Aircraft aircraftDataFromID = RW_Main.AircraftStaticData.GetAircraftDataFromID(this.AirplaneID);
				// The difference of the two airports as RW_Coordinate, divided by maxSpeed, times
				// 0.9.
				float estimatedFlightTime = ((RW_Coordinate)airport - (RW_Coordinate)airport2) / aircraftDataFromID.maxSpeed * 0.9f;
				this.Reward += license.GetFlightTimeReward(estimatedFlightTime);
			}
			this.RewardVCP += license.ContRewVCP;
		}
		this.Reward = global::UnityEngine.Mathf.CeilToInt((float)this.Reward * contractDetail.RewardMult);
		this.RewardVCP = global::UnityEngine.Mathf.CeilToInt((float)this.RewardVCP * contractDetail.RewVCPMult);
		// Next(-v, v) returns a whole number from -v to v - 1, and Reward grows by that many times
		// itself; a draw of 0 leaves it unchanged.
		this.Reward += global::UnityEngine.Mathf.CeilToInt((float)this.Reward * random.Next(-license.ContRewVariation, license.ContRewVariation));
		if (this.Reward > 0)
		{
			// The ad bonus is a percentage of Reward, or of RewardVCP when Reward is 0 or less.
			this.RewardAD = global::UnityEngine.Mathf.CeilToInt((float)this.Reward * ApplicationContext.current.serverPlayFab.datasets.configData.AdsRewardBonusContract / 100f);
		}
		else
		{
			this.RewardAD = global::UnityEngine.Mathf.CeilToInt((float)this.RewardVCP * ApplicationContext.current.serverPlayFab.datasets.configData.AdsRewardBonusContract / 100f);
		}
		// Continues the same random sequence, so the route variation depends on the earlier reward
		// draw.
		int variedRouteReward = license.RReward + global::UnityEngine.Mathf.CeilToInt((float)license.RReward * random.Next(-license.RRewardVariation, license.RRewardVariation));
		this.RouteReward = global::UnityEngine.Mathf.RoundToInt((float)contractDetail.RouteMult * (float)variedRouteReward);
		this.Cost = global::UnityEngine.Mathf.CeilToInt((float)license.PPReward * contractDetail.Activities * contractDetail.PPMult);
	}

	/// <summary>
	/// Defaults to 1 when the server is not initialized or no hub data exists for the player's
	/// airport count. Otherwise Reward is scaled by ContrVCPConv and passed through
	/// ConvertVcsToVcp; when Reward is not positive, RewardVCP is scaled instead. The result is
	/// never below 1.
	/// </summary>
	public int GetSkipCost()
	{
		int skipCost = 1;
		ServerPlayFab serverPlayFab = ApplicationContext.current.serverPlayFab;
		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			HubData hubData = serverPlayFab.datasets.GetHubData(serverPlayFab.playerData.userAirports.Count);
			if (hubData != null)
			{
				if (this.Reward > 0)
				{
					skipCost = PurchasingUtils.ConvertVcsToVcp(global::UnityEngine.Mathf.CeilToInt((float)this.Reward * hubData.ContrVCPConv));
					skipCost = global::UnityEngine.Mathf.Max(1, skipCost);
				}
				else
				{
					skipCost = global::UnityEngine.Mathf.CeilToInt((float)this.RewardVCP * hubData.ContrVCPConv);
					skipCost = global::UnityEngine.Mathf.Max(1, skipCost);
				}
			}
		}
		return skipCost;
	}

	/// <summary>
	/// One route ID per other airport: the airplane, the hub and that airport joined without
	/// separators.
	/// </summary>
	public HashSet<string> GetRouteIDs()
	{
		HashSet<string> hashSet = new HashSet<string>();
		string str = this.AirplaneID + this.AirportHubID;
		for (int i = 0; i < this.AirportOthersID.Count; i++)
		{
			hashSet.Add(str + this.AirportOthersID[i]);
		}
		return hashSet;
	}

	public override int GetHashCode()
	{
		// -1 marks the hash as not yet computed.
		if (this.HascCode == -1)
		{
			this.HascCode = (this.AirplaneID + this.AirportHubID + this.AirportOthersString).GetHashCode();
		}
		return this.HascCode;
	}

	public override bool Equals(object obj)
	{
		RW_Contract rw_Contract = obj as RW_Contract;
		if (rw_Contract != null)
		{
			// Equality is hash equality, also against UserContractData, whose own GetHashCode
			// decides the match.
			return this.GetHashCode() == rw_Contract.GetHashCode();
		}
		UserContractData userContractData = obj as UserContractData;
		return userContractData != null && this.GetHashCode() == userContractData.GetHashCode();
	}

	public static string Serialize(ref List<RW_Contract> contracts)
	{
		return JsonConvert.SerializeObject(contracts);
	}

	/// <summary>
	/// Returns false and leaves contracts untouched for an empty string, or when Json.NET throws,
	/// in which case the error is logged.
	/// </summary>
	public static bool TryDeserialize(ref string serializedContracts, ref List<RW_Contract> contracts)
	{
		bool result = false;
		if (!string.IsNullOrEmpty(serializedContracts))
		{
			try
			{
				contracts = JsonConvert.DeserializeObject<List<RW_Contract>>(serializedContracts);
				result = true;
			}
			catch (Exception ex)
			{
				global::UnityEngine.Debug.LogError("ERROR DESERIALIZE CONTRACTS " + ex.ToString());
				result = false;
			}
		}
		return result;
	}

	public string ContractID;

	public List<string> AirportOthersID = new List<string>();

	public string TemplateID;

	public string AirplaneID;

	public string AirportHubID;

	public int Duration;

	public int Reward;

	public int RewardVCP;

	public int RewardAD;

	public int RouteReward;

	public int Cost;

	public string LicenseID = string.Empty;

	public List<FlightActivity_Simple> Activities = new List<FlightActivity_Simple>();

	private string m_airportOthersString = string.Empty;

	private int HascCode = -1;
}
