/*
 * Tracks one player's progress on a license, linked to its LicenseData definition through
 * LicenseID. The static loader deserializes the saved list, sorts it by LicenseID, attaches each
 * definition, adds up NewRoute for every license whose exam is past NotCompleted, and moves
 * licenses whose definition name is "-" into a separate list. The status methods then combine
 * ExamStatus, TimeStatus, the player's level and the exam state of a required license to classify
 * it. Equality and hashing depend only on LicenseID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.Json;

[System.Serializable]
public class UserLicenseData : IComparable
{
	#region Fields
	
	public string LicenseID = string.Empty;
	public string AirplaneID = string.Empty;
	public int TimeStatus;
	public LicenseExamStatus ExamStatus = LicenseExamStatus.NotCompleted;

	public enum LicenseExamStatus {
		NotCompleted,
		Payed,
		Completed
	}
	
	public int TimeCompleted;

	/// <summary>
	/// Stays null until the full constructor or the loader assigns it; the unlock checks
	/// dereference it, so they need a resolved definition.
	/// </summary>
	LicenseData m_license = null;

	#endregion


	#region Constructor

	public UserLicenseData() { }

	public UserLicenseData(LicenseData licenseData, int timeStatus, LicenseExamStatus examStatus = LicenseExamStatus.NotCompleted) {
		LicenseID = licenseData.LicenseID;
		AirplaneID = licenseData.AirplaneID;
		License = licenseData;
		TimeStatus = timeStatus;
		ExamStatus = examStatus;		
	}

	#endregion

	#region Properties

	public LicenseData License
    {
        set { m_license = value; }
        get{ return m_license;}
    }

	#endregion

	#region Public and protected methods

	public static void getObjectFromTitleData(string JsonData, out int routeNumber, out List<UserLicenseData> userListLicenses, out List<UserLicenseData> userZeroLicense)
	{
		// Outputs are set first so that null or empty JSON still returns zero routes and two empty
		// lists.
		routeNumber = 0;
		userListLicenses = new List<UserLicenseData>();
		userZeroLicense = new List<UserLicenseData>();

		if (string.IsNullOrEmpty(JsonData))
			return;
			
		userListLicenses = PlayFabSimpleJson.DeserializeObject<List<UserLicenseData>>(JsonData);
		// Sort relies on CompareTo, so both output lists come out ordered by LicenseID.
		userListLicenses.Sort();
		for(int i=0; i<userListLicenses.Count; i++)
		{
			UserLicenseData userLicense = userListLicenses[i];
			userLicense.License = ApplicationContext.current.serverPlayFab.datasets.GetLicenseData(userLicense.LicenseID);
			if(userLicense.License == null)
			{
				// A missing definition is only logged; the entry stays in the main list with a
				// null License.
				Debug.LogError("User PatentsData reference to License not exist :"+userLicense.LicenseID);
			}
			else
			{
				if(userLicense.ExamStatus != LicenseExamStatus.NotCompleted)
				{
					// Payed and Completed both count, e.g. two licenses with NewRoute 3 and 2, one
					// Payed and one Completed, give routeNumber 5; this runs before the "-" check,
					// so moved licenses still add routes.
					routeNumber += userLicense.License.NewRoute;
				}
			}

			if(userLicense.License != null && userLicense.License.LicenseName == "-")
			{
				userZeroLicense.Add(userLicense);
				userListLicenses.RemoveAt(i);
				// RemoveAt shifts the next entry into slot i, so i steps back to visit it on the
				// next pass.
				i--;
			}
		}
	}

	public override string ToString() {
		return StringExt.Format("[UserLicenseData: LicenseID={0}, TimeStatus={1}, ExamStatus={2}]", LicenseID, TimeStatus, ExamStatus);
	}

	public override int GetHashCode() {
		return LicenseID.GetHashCode();
	}

	public override bool Equals(object obj) {
		UserLicenseData objAsLicenseData = obj as UserLicenseData;
		if (objAsLicenseData == null)
		{
			return false;
		}
		// Hashes are LicenseID hashes, so two entries with the same LicenseID compare equal
		// whatever their progress.
		return GetHashCode().Equals(objAsLicenseData.GetHashCode());
	}

    /// <summary>
    /// Any exam status other than NotCompleted gives COMPLETED; otherwise a locked license stays
    /// LOCKED, and an unlocked one is IN_PROGRESS when TimeStatus is nonzero and EXAM when it is 0.
    /// </summary>
    public LicenseData.LicenseStatus GetLicenseStatus()
	{
		LicenseData.LicenseStatus status = LicenseData.LicenseStatus.LOCKED;
		if ( ExamStatus != UserLicenseData.LicenseExamStatus.NotCompleted )
		{
			status = LicenseData.LicenseStatus.COMPLETED;
		} 
		else if (IsLicenseUnlocked ()) {
			status =  LicenseData.LicenseStatus.AVAILABLE ;
			if (TimeStatus != 0) {
				status = LicenseData.LicenseStatus.IN_PROGRESS;
			} else if (ExamStatus == LicenseExamStatus.NotCompleted) {
				status =  LicenseData.LicenseStatus.EXAM;
			}
		}		
		return status;
	}

	public bool IsLicenseUnlocked()
	{
		return IsLicenseUnlockedByLevel() && IsLicenseUnlockedByLicense();
	}

	public bool IsLicenseUnlockedByLevel()
	{
		// Passes when the definition's Level is at most the player's level, e.g. Level 5 with
		// player level 5 is unlocked.
		return License.Level <= ApplicationContext.current.serverPlayFab.playerData.level;
	}

	public bool IsLicenseUnlockedByLicense()
	{
		UserLicenseData userLicenseRequired = ApplicationContext.current.serverPlayFab.playerData.GetUserLicenseData(License.Required);
		// An empty Required means no prerequisite; otherwise the required license must be found
		// and have its exam Payed or Completed.
		return string.IsNullOrEmpty(License.Required) ||
			( userLicenseRequired != null && userLicenseRequired.ExamStatus != LicenseExamStatus.NotCompleted);
	}

	public bool IsLicenseCompleted()
	{
		return ExamStatus != LicenseExamStatus.NotCompleted;
	}
	
	public int CompareTo(object obj) {
		// The cast throws InvalidCastException when given an object that is not a UserLicenseData.
		return CompareTo((UserLicenseData)obj);
	}

	public int CompareTo(UserLicenseData other) {
		if (other == null) {
			// A null other returns 1, so null entries order before any license.
			return 1;
		}
		
		return LicenseID.CompareTo(other.LicenseID);
	}

	#endregion
}
