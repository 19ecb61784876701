/*
 * Holds one license as defined in the "Licenze" title-data JSON, with its costs, per-activity
 * rewards and unlock requirements. getObjectFromTitleData parses the list, separates the entries
 * named "-" and totals the new routes into MaxAirRoute. The reward helpers read the six Reward_
 * fields, while the status and unlock checks compare Level, Required and LicenseID with the player
 * data held in ApplicationContext.current.serverPlayFab. CertificateNumber derives a short
 * per-player code the first time it is read.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;

[System.Serializable]
public class LicenseData
{
	public string LicenseID = string.Empty;
	public string LicenseName = string.Empty;
	public int Time;
	public int VCS;
	public int VCP;

	public int VCPUnlock;
	public int VCPSkipExam;

	public int Level;
	public int NewRoute;

	public int ContRewVCP = 0;
	public float ContRewVariation = 0f;
	public float GrindRewVariation = 0f;
	public float RRewardVariation = 0f;
	public int PPReward = 0;
	public int PPDifficulty = 0;

	public int Reward_TO; //reward op takeoff
	public int Reward_TOC; //reward op takeoff complete 
	public int Reward_LD;
	public int Reward_LDC;
	public int Reward_FC;
	public int Reward_CLN;

	public int MReward_F; //multiplicatore temporale del reward

	public int RReward;
	public int PlaneCost;

	private string _SkillID = string.Empty;
	public string SkillID {
		// The getter lower-cases the stored value on every read, and the setter stores it as
		// given.
		get { return _SkillID.ToLower(); }
		set { _SkillID = value; }
	}

	/// <summary>
	/// -1 means none, and GetLicenseTutorialID then falls back to the skill's tutorial.
	/// </summary>
	public int TutorialID = -1;
	/// <summary>
	/// LicenseID of the prerequisite license; empty means no prerequisite.
	/// </summary>
	public string Required = string.Empty;
	public string AirplaneID = string.Empty;

	public SkillData Skill;
	public bool IsZero;
	public AirplaneData Airplane;

	/// <summary>
	/// Sum of NewRoute over every parsed license, including those named "-"; it is reset only when
	/// the Licenze key is present.
	/// </summary>
	public static int MaxAirRoute
	{
		get;
		private set;
	}

	private string certificateNumber;
	public string CertificateNumber {
		get {
			// Computed on first read and cached, so later changes to LicenseID or AirplaneID don't
			// alter it; the first read needs serverPlayFab to be set.
			if (certificateNumber == null) {
				// creazione codice univoco certified license
				string encodeString = ApplicationContext.current.serverPlayFab.getUserPlayFabId() + LicenseID + AirplaneID;
				var encodedBytes = System.Text.Encoding.UTF8.GetBytes(encodeString);
				var HashTools = System.Security.Cryptography.MD5.Create();
				var hash = HashTools.ComputeHash(encodedBytes);
				certificateNumber = System.Convert.ToBase64String(hash);
				System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9 -]");
				// The Base64 of the MD5 hash contains +, / and =, which this regex removes before
				// the result is cut to 10 characters.
				certificateNumber = rgx.Replace(certificateNumber, string.Empty).Truncate(10);
			}
			return certificateNumber;
		}
	}

	public LicenseData()
	{
		Skill = new SkillData();
	}

	/// <summary>
	/// Both out lists are empty when the Licenze key is missing, and MaxAirRoute then keeps its old
	/// value.
	/// </summary>
	public static void getObjectFromTitleData(Dictionary<string, string> JsonData, out List<LicenseData> licenseData, out List<LicenseData> zeroLicenseData)
	{
		var jsonResult = string.Empty;

		licenseData = new List<LicenseData>();
		zeroLicenseData = new List<LicenseData>();

		// Convert dictionary to Licenze struct
		if (JsonData.TryGetValue("Licenze", out jsonResult))
		{
			licenseData = PlayFabSimpleJson.DeserializeObject<List<LicenseData>>(jsonResult);
			MaxAirRoute = 0;
			for (int i = 0; i < licenseData.Count; i++) {
				LicenseData l = licenseData[i];
				// Routes are added before the "-" check, so zero licenses count toward
				// MaxAirRoute.
				MaxAirRoute = MaxAirRoute + l.NewRoute;
				
				if (l.LicenseName == "-") {
					zeroLicenseData.Add (l);
					licenseData.RemoveAt(i);
					// Steps back after RemoveAt so the element shifted into slot i is not skipped:
					// with [A, "-", B], removing at 1 and stepping back to 0 lets the loop visit B
					// at 1.
					i--;
				}
			}

		}
	}

	public override string ToString()
	{
		return "[LicenseData: ID={0}, Name={1}, Airplane={2}, Level={3}]".Format(LicenseID, LicenseName, AirplaneID, Level);
	}

	// Reward Quotation
	public int MinReward {
		// The smallest of the six reward fields, challenge reward included; MaxReward does the
		// same for the largest.
		get {
			int min = Reward_TO;

			if (Reward_TOC < min)
				min = Reward_TOC;
			if (Reward_LD < min)
				min = Reward_LD;
			if (Reward_LDC < min)
				min = Reward_LDC;
			if (Reward_FC < min)
				min = Reward_FC;
			if (Reward_CLN < min)
				min = Reward_CLN;

			return min;
		}
	}

	public int MaxReward {
		get {
			int max = Reward_TO;

			if (Reward_TOC > max)
				max = Reward_TOC;
			if (Reward_LD > max)
				max = Reward_LD;
			if (Reward_LDC > max)
				max = Reward_LDC;
			if (Reward_FC > max)
				max = Reward_FC;
			if (Reward_CLN > max)
				max = Reward_CLN;

			return max;
		}
	}

	public int MediumReward {
		get {
			// Float average of the six rewards rounded to an int; for example 10, 20, 30, 40, 50
			// and 60 sum to 210, and 210 / 6 = 35.
			return UnityEngine.Mathf.RoundToInt((Reward_TO +
			                               Reward_TOC +
			                               Reward_LD +
			                               Reward_LDC +
			                               Reward_FC +
			                               Reward_CLN) / 6.0f);
		}
	}
	
	public int GetReward(RW_FlightActivity activity)
	{
		return GetReward(activity.Type, activity.isChallenge);
	}

	public int GetReward(RW_FlightActivityType type, bool isChallenge)
	{
		// A challenge always pays Reward_CLN, whatever the activity type.
		if (isChallenge)
			return Reward_CLN;
		
		switch (type) {
		case RW_FlightActivityType.LANDING:
			return Reward_LD;
		case RW_FlightActivityType.LANDING_COMPLETE:
			return Reward_LDC;
		case RW_FlightActivityType.TAKEOFF:
			return Reward_TO;
		case RW_FlightActivityType.TAKEOFF_COMPLETE:
			return Reward_TOC;
		case RW_FlightActivityType.FLIGHT_COMPLETE:
			return Reward_FC;
		// Activity types without a reward field pay 0.
		default:
			return 0;
		}
	}

	public int GetFlightTimeReward(float flightTime)
	{
		// Rounds the time to whole units of 60 before multiplying: 170 / 60 = 2.83 rounds to 3,
		// and with MReward_F 5 the reward is 15.
		return UnityEngine.Mathf.RoundToInt(flightTime / 60f) * MReward_F;
	}

	public int GetLicenseTutorialID() 
	{
		int tutorialID = -1;
		if(TutorialID != -1) {
			tutorialID = TutorialID;
		}
		else if(Skill != null) {
			tutorialID = Skill.TutorialID;
		}
		return tutorialID;
	}

	public enum LicenseStatus : int {
		LOCKED = 0,
		AVAILABLE = 1,
		EXAM = 2,
		IN_PROGRESS = 3,
		COMPLETED = 4
	}

	/// <summary>
	/// Checked in order: an exam status above NotCompleted gives COMPLETED, then an unlocked
	/// license is AVAILABLE, becomes IN_PROGRESS if TimeStatus is non-zero, otherwise EXAM when the
	/// exam is exactly NotCompleted; everything else stays LOCKED, as does the case with no
	/// serverPlayFab.
	/// </summary>
	public LicenseData.LicenseStatus GetLicenseStatus() 
	{
		LicenseData.LicenseStatus licenseStatus = LicenseData.LicenseStatus.LOCKED;

		if(ApplicationContext.current.serverPlayFab == null) {
			return licenseStatus;
		}

		UserLicenseData userLicenseData = ApplicationContext.current.serverPlayFab.playerData.GetUserLicenseData(LicenseID);

		if(userLicenseData != null && userLicenseData.ExamStatus > UserLicenseData.LicenseExamStatus.NotCompleted) {
			licenseStatus = LicenseData.LicenseStatus.COMPLETED;
		} else if(IsLicenseUnlocked()) {
			licenseStatus = LicenseData.LicenseStatus.AVAILABLE;
			if(userLicenseData != null) {
				if(userLicenseData.TimeStatus != 0) {
					licenseStatus = LicenseData.LicenseStatus.IN_PROGRESS;
				} else if (userLicenseData.ExamStatus == UserLicenseData.LicenseExamStatus.NotCompleted) {
					licenseStatus = LicenseData.LicenseStatus.EXAM;
				}
			}
		}

		return licenseStatus;
	}

	public bool IsLicenseUnlocked() 
	{
		// Combines the level and prerequisite checks; rank is not part of it.
		return IsLicenseUnlockedByLevel() && IsLicenseUnlockedByLicense();
	}

	public bool IsLicenseUnlockedByRank() 
	{
		int requestedLevel = ApplicationContext.current.serverPlayFab.datasets.GetRankByLevel(Level);
		return requestedLevel <= ApplicationContext.current.serverPlayFab.playerData.rank;
	}

	public bool IsLicenseUnlockedByLevel() 
	{
		return Level <= ApplicationContext.current.serverPlayFab.playerData.level;
	}

	public bool IsLicenseUnlockedByLicense() 
	{
		UserLicenseData requiredLicenseData = ApplicationContext.current.serverPlayFab.playerData.GetUserLicenseData(Required);
		// An empty Required always passes; otherwise the prerequisite counts as met for any exam
		// status other than NotCompleted.
		return string.IsNullOrEmpty(Required) || (requiredLicenseData != null && (requiredLicenseData.ExamStatus != UserLicenseData.LicenseExamStatus.NotCompleted));
	}

	public bool IsLicenseCompleted() 
	{
		UserLicenseData userLicenseData = ApplicationContext.current.serverPlayFab.playerData.GetUserLicenseData(LicenseID);
		return userLicenseData != null && userLicenseData.ExamStatus > UserLicenseData.LicenseExamStatus.NotCompleted;
	}
}
