/*
 * Renders one airplane in a license list: image, name, a row of license letters, a status panel
 * (locked, available, completed or in progress), an optional contract badge and a selection
 * highlight. Init stores the callbacks, destroys letters left from an earlier Init and creates one
 * letter per license. SetData then marks the view initialised and calls Refresh. Refresh rebuilds
 * the whole view from player data, subscribes to the shared timer only in the in-progress case,
 * and ends by showing a window of letters around the current license.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Predicate = System.Predicate<RW_Contract>;
using Mathf = UnityEngine.Mathf;

#pragma warning disable 0649
public class AirplaneLicensesItemView : SelectableItemView
{
	#region PRIVATE_FIELDS

	/// <summary>
	/// Number of letters shown on each side of the current license when the window is computed at
	/// the end of Refresh.
	/// </summary>
	[SerializeField]
	private int m_halfMaxVisibleLetters = 4;

	[SerializeField]
	private UIBaseButton m_button;

	[SerializeField]
	private UIBaseButton m_statusButton;

	[SerializeField]
	private Image m_airplaneImage;

	[SerializeField]
	private TextLocalized m_airplaneName;

	[SerializeField]
	private GameObject m_contractsInfo;

	[SerializeField]
	private TextLocalized m_contractsCount;

	[SerializeField]
	private Image m_notifierBg;

	[SerializeField]
	private GameObject m_iconCollect;

	[SerializeField]
	private GameObject m_iconRemove;

	[SerializeField]
	private bool m_setCurrentLicensState = true;

	[SerializeField]
	private Image m_stateIcon;

	[SerializeField]
	private GameObject m_licensesLetterPrefab;

	[SerializeField]
	private GameObject m_licensesLetterContainer;

	[SerializeField]
	private GameObject m_available;
	
	[SerializeField]
	private TextLocalized m_availableText;

	[SerializeField]
	private TextLocalized m_obtainText;

	[SerializeField]
	private GameObject m_locked;

	[SerializeField]
	private TextLocalized m_lockedText;

	[SerializeField]
    private Material m_lockedMaterlial;

	[SerializeField]
	private GameObject m_completed;

	[SerializeField]
	private TextLocalized m_completedText;

	[SerializeField]
	private GameObject m_inProgress;

	[SerializeField]
	private Text m_time;

	[Header("Filter item fields")]

	[SerializeField]
	private GameObject m_highlight;

	[SerializeField]
	private bool m_showContractsCount;

	[SerializeField]
	private bool m_lockedIfFirstLicenseNotCompleted;

	private const string NAME_FORMAT = "{0}_AirplaneLicensesItemView_{1}";

	private const string STATUS_BUTT_NAME_FORMAT = "{0}_statusButton_{1}";

	private SpriteAtlas m_atlas;

	private string m_namePrefix;

	[NonSerialized]
	public string m_airplaneID = string.Empty;

	[NonSerialized]
	public AirplaneData m_airplaneData;

	private Action<string> OnAircraftClick;

	private Action<AirplaneData> OnAircraftStatusClick;

	private List<LicenseData> m_airplaneLicenses;

	private LicenseData m_lastLicenseData;

	private LicenseLetter[] m_licenseLetters;

	private Timer m_timer;

	private string m_availableIn;

	private bool m_isInitialized;

	#endregion

	#region MONO_BEHAVIOUR

	#endregion

	#region PUBLIC_METHODS

	public void Init(string namePrefix, SpriteAtlas atlas, Action<string> onAirplaneClick, Timer timer, string airplaneID, bool showContractsCount, Action<AirplaneData> onAirplaneStatusClick)
	{
        // The status callback is set before the shared Init so that Init can decide whether the
        // status button shows. The shorter overloads leave any earlier callback in place.
        OnAircraftStatusClick = onAirplaneStatusClick;
		m_showContractsCount = showContractsCount;
		Init(namePrefix, atlas, onAirplaneClick, timer, airplaneID);
    }

	public void Init(string namePrefix, SpriteAtlas atlas, Action<string> onAirplaneClick, Timer timer, string airplaneID, bool showContractsCount)
	{
		m_showContractsCount = showContractsCount;
		Init(namePrefix, atlas, onAirplaneClick, timer, airplaneID);
	}

	public void Init(string namePrefix, SpriteAtlas atlas, Action<string> onAirplaneClick, Timer timer, string airplaneID)
	{
		m_namePrefix = namePrefix;
		m_atlas = atlas;
		OnAircraftClick = onAirplaneClick;
		m_button.Init(HandleAircraftClick);
		m_statusButton.Init(HandleAircraftStatusClick);
		m_statusButton.gameObject.SetActive(OnAircraftStatusClick != null);
		m_timer = timer;
		m_availableIn = Localization.instance.GetText("hangar_available_in");

		// Letters from an earlier Init are destroyed first, so reusing the view for another
		// airplane does not stack a second row.
		if (m_licenseLetters != null)
		{
			for (int i = m_licenseLetters.Length - 1; i >= 0; i--)
			{
				Destroy(m_licenseLetters[i].gameObject);
			}
		}

		m_airplaneID = airplaneID;
		m_airplaneData = ApplicationContext.current.serverPlayFab.datasets.GetAirplane(m_airplaneID);
		m_airplaneLicenses = ApplicationContext.current.serverPlayFab.datasets.GetLicensesOfAirplane(m_airplaneData.AirplaneID);

		var licenseLettersCount = m_airplaneLicenses.Count;
		// The letter array has exactly one entry per license, and Refresh indexes both lists with
		// the same index.
		m_licenseLetters = new LicenseLetter[licenseLettersCount];
		for (var i = 0; i < licenseLettersCount; i++)
		{
			var licenseLetter = Instantiate(m_licensesLetterPrefab, m_licensesLetterContainer.transform, false);
			m_licenseLetters[i] = licenseLetter.GetComponent<LicenseLetter>();
		}

		SetData(m_airplaneID);
	}
    
	#endregion

    #region OVVERIDE_METHODS

	public override void SetGraphicSelection(bool active)
	{
		m_highlight.SetActive(active);
	}
    
	#endregion

	#region PRIVATE_METHODS

	/// <summary>
	/// Clearing the flag turns any later Refresh call into a no-op.
	/// </summary>
	private void OnDestroy()
	{
		m_isInitialized = false;
	}

	private void HandleAircraftClick()
	{
		OnAircraftClick.InvokeSafe(m_airplaneID);
	}

    private void HandleAircraftStatusClick()
    {
        // Reads the license chosen by the last Refresh, so this click only works after SetData has
        // run Refresh at least once.
        string eventName = GAEvents.Map.GetEventFromStatus(m_lastLicenseData.GetLicenseStatus());
		RAnalytics.DesignEvents("MAP", eventName, m_airplaneData.AirplaneID, m_lastLicenseData.LicenseID, GAEvents.PlayerLevel);
		OnAircraftStatusClick.InvokeSafe(m_airplaneData);
    }

	private void SetData(string airplaneID)
	{
		m_isInitialized = true;
		name = NAME_FORMAT.Format(m_namePrefix, airplaneID);
		m_statusButton.name = STATUS_BUTT_NAME_FORMAT.Format(m_namePrefix, airplaneID);
		m_airplaneID = airplaneID;
		m_airplaneData = ApplicationContext.current.serverPlayFab.datasets.GetAirplane(m_airplaneID);
		m_airplaneImage.sprite = m_atlas.GetSprite(StaticConf.IconName.GetImageName(m_airplaneData.AirplaneID));
		m_airplaneName.SetText(m_airplaneData.AirplaneName);

		m_airplaneLicenses =
			ApplicationContext.current.serverPlayFab.datasets.GetLicensesOfAirplane(m_airplaneData.AirplaneID);
		// When no license list is returned, Refresh is not called and the view keeps its previous
		// panels.
		if (m_airplaneLicenses != null)
		{
			Refresh();
		}
	}

    public void ReinitGraphicTranisition()
    {
        m_button.ReinitGraphicsTransition();
    }

	#endregion

	#region UPDATE
	public void Refresh()
	{
		// Returns before SetData has run and after OnDestroy.
		if(!m_isInitialized) return;
		
		m_stateIcon.gameObject.SetActive(false);
		m_available.SetActive(false);
		m_inProgress.SetActive(false);
		m_completed.SetActive(false);
		m_locked.SetActive(false);
		m_contractsInfo.SetActive(false);
		m_iconRemove.SetActive(false);
		m_iconCollect.SetActive(false);

		// Unsubscribing first means repeated Refresh calls leave at most one subscription, and it
		// is added again only in the in-progress branch.
		if (m_timer != null)
		{
			m_timer.OnTimerUpdate -= UpdateTime;
		}
		
		ServerPlayFab serverPlayfab = ApplicationContext.current.serverPlayFab;

		var licenseLettersStart = serverPlayfab.playerData.GetLastLicenseCompletedIndex(m_airplaneData.AirplaneID);
		// The current license is the one after the last completed, clamped to the list. With 5
		// licenses, index -1 gives license 0, index 2 gives license 3, and index 4 stays at 4.
		m_lastLicenseData = m_airplaneLicenses[Mathf.Min(licenseLettersStart + 1, m_airplaneLicenses.Count - 1)];
		var lastLicenseDataStatus = m_lastLicenseData.GetLicenseStatus();

		var firstLicense = serverPlayfab.datasets.GetLicenseZeroOfAirplane(m_airplaneData.AirplaneID);
		// An airplane without a license zero counts as unlocked.
		var isUnlocked = firstLicense == null || firstLicense.IsLicenseUnlocked();

		if (!m_lockedIfFirstLicenseNotCompleted)
		{
			// With the flag off, the airplane also counts as unlocked whenever its current license
			// is not LOCKED.
			isUnlocked = isUnlocked || lastLicenseDataStatus != LicenseData.LicenseStatus.LOCKED;
		}
		
		m_licensesLetterContainer.gameObject.SetActive(isUnlocked);
		m_button.SetInteractable(isUnlocked);

		m_airplaneImage.material = isUnlocked ? null : m_lockedMaterlial;
        
		if(!isUnlocked)
		{
			if(m_setCurrentLicensState) m_locked.SetActive(true);

			// firstLicense cannot be null here, because a null one makes isUnlocked true. The
			// reasons are checked in order (rank, then level, then required license), and the
			// first one that fails is shown.
			if (!firstLicense.IsLicenseUnlockedByRank())
			{
				var locktext = Localization.instance.GetText("hangar_rank_required");
				locktext = locktext.Format(Localization.Get(LocalizationKeys.Ranking.GetRankTitleKey(serverPlayfab.datasets.GetRankByLevel(m_lastLicenseData.Level))));
				m_lockedText.SetText(locktext);
			}
			else if (!firstLicense.IsLicenseUnlockedByLevel())
			{
				var locktext = Localization.instance.GetText("hangar_level_required");
				locktext = locktext.Format(m_lastLicenseData.Level);
				m_lockedText.SetText(locktext);
			}
			else if (!firstLicense.IsLicenseUnlockedByLicense())
			{
				var locktext = Localization.instance.GetText("hangar_license_required");
				var neededLicense = serverPlayfab.datasets.GetLicenseData(m_lastLicenseData.Required);
				string license = string.Empty;
				if (neededLicense != null)
				{
					var airplane = serverPlayfab.datasets.GetAirplane(neededLicense.AirplaneID);
					if (airplane != null)
					{
						license = airplane.AirplaneName;
					}
					
					// The text gets the required license name and a newline, then the airplane
					// name, which stays empty if no airplane is found. If the required license is
					// not found, the locked text is left unchanged.
					locktext = locktext.Format(neededLicense.LicenseName + "\n", license);
					
					m_lockedText.SetText(locktext);
				}
			}
		}
		else if (firstLicense != null && firstLicense.GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE)
		{
			m_available.SetActive(true);
			m_licensesLetterContainer.gameObject.SetActive(false);
			m_availableText.SetKey("hangar_airplane_available");
			m_obtainText.SetKey("hangar_obtain_now");
		}
        else if (licenseLettersStart > 0 && licenseLettersStart == m_airplaneLicenses.Count - 1)
        {
            m_completed.SetActive(true);
            m_completedText.SetKey("hangar_licenses_completed");
        }
		else if (lastLicenseDataStatus == LicenseData.LicenseStatus.IN_PROGRESS && m_timer != null)
        {
            m_inProgress.SetActive(true);
            UpdateTime(serverPlayfab.playerData.GetRemainingTime(m_lastLicenseData));
            m_timer.OnTimerUpdate += UpdateTime;
		}

		// After this step licenseLettersStart points at the current license. With k licenses
		// completed, an active license k+1 raises it to k+1, while a LOCKED or COMPLETED one
		// leaves it at k.
		if (lastLicenseDataStatus != LicenseData.LicenseStatus.COMPLETED && lastLicenseDataStatus != LicenseData.LicenseStatus.LOCKED)
		{
			licenseLettersStart += 1;
			if (m_setCurrentLicensState)
			{
				m_stateIcon.gameObject.SetActive(true);
				m_stateIcon.sprite = m_atlas.GetSprite(
					StaticConf.IconName.GetLicenseStatusIcon(lastLicenseDataStatus));
				m_stateIcon.color = StaticConf.ConstColor.GetLicenseStatusColor(lastLicenseDataStatus);
			}
		}

		var letterIndex = 0;
		for (; letterIndex < licenseLettersStart; letterIndex++)
		{
			m_licenseLetters[letterIndex].Init(m_airplaneLicenses[letterIndex].LicenseName, LicenseData.LicenseStatus.COMPLETED);
		}

		// The letter at the current index shows its real status only when the state flag is set or
		// the license is completed. Otherwise the next loop marks it LOCKED.
		var letterStatus = m_airplaneLicenses[letterIndex].GetLicenseStatus();
		if (m_setCurrentLicensState || letterStatus == LicenseData.LicenseStatus.COMPLETED)
		{
			m_licenseLetters[letterIndex].Init(m_airplaneLicenses[letterIndex].LicenseName, letterStatus);
			letterIndex += 1;
		}

		for (; letterIndex < m_airplaneLicenses.Count; letterIndex++)
		{
			m_licenseLetters[letterIndex].Init(m_airplaneLicenses[letterIndex].LicenseName, LicenseData.LicenseStatus.LOCKED);
		}

		if (m_showContractsCount && isUnlocked)
		{
			var userContractData = m_airplaneData.GetContractInProgress();
			if (userContractData == null)
			{
				// With no contract in progress, the badge counts global contracts for this
				// airplane. Its color shows whether an air route can currently be opened.
				var count = RW_Main.Contracts.FindAll((c) => c.AirplaneID == m_airplaneData.AirplaneID).Count;
				m_contractsInfo.SetActive(count > 0);
				Color notifColor = ApplicationContext.current.serverPlayFab.playerData.CanOpenAirRoute() ? StaticConf.ConstColor.NotifyColor : StaticConf.ConstColor.ContractLocked;
				m_notifierBg.color = notifColor;
				m_contractsCount.textComponent.color = notifColor;
				m_contractsCount.SetText(count.ToString());
			}
			else if (userContractData.IsCompleted())
			{
				m_contractsInfo.SetActive(true);
				m_iconCollect.SetActive(true);
				m_notifierBg.color = StaticConf.ConstColor.ContractCollectable;
				m_contractsCount.SetText(string.Empty);
			}
			else if (userContractData.IsExpired)
			{
				m_contractsInfo.SetActive(true);
				m_iconRemove.SetActive(true);
				m_notifierBg.color = Color.clear;
				m_contractsCount.SetText(string.Empty);
			}
			else
			{
				m_contractsInfo.SetActive(true);
				m_notifierBg.color = StaticConf.ConstColor.ContractInProgress;
				m_contractsCount.textComponent.color = StaticConf.ConstColor.ContractInProgress;
				// An active contract shows how many of its slot activities are not yet completed.
				m_contractsCount.SetText(userContractData.SlotActivities.FindAll((s) => !s.Completed).Count
					.ToString());
			}
		}

		// rightHiddenLetters ends up as the first visible index, which keeps a window of 2 × half
		// + 1 letters inside the row. For example, with half 4 and 10 letters, start 2 shows
		// letters 0 to 8 and start 8 shows letters 1 to 9.
		var rightHiddenLetters = licenseLettersStart - m_halfMaxVisibleLetters;
		var leftHiddenLetters = Mathf.Max(0, -rightHiddenLetters);
		var lastAppearItemIndex = licenseLettersStart + 1 + m_halfMaxVisibleLetters;
		var endHiddenLetters = Mathf.Max(0, lastAppearItemIndex - m_licenseLetters.Length);
		rightHiddenLetters -= endHiddenLetters;
		lastAppearItemIndex += leftHiddenLetters;
		for (var i = 0; i < m_licenseLetters.Length; i++)
		{
			m_licenseLetters[i].gameObject.SetActive(i >= rightHiddenLetters && i < lastAppearItemIndex);
		}
	}

	private void UpdateTime(int seconds)
	{
		// m_availableIn is localized once in Init, and each timer tick only reformats it with the
		// new time.
		if(m_time != null && m_time.gameObject != null)
			m_time.text = m_availableIn.Format(seconds.FormatPrettyTimeCeil());
	}
	
	#endregion
}
#pragma warning restore 0649
