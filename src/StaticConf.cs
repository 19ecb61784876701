using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's constants: UI colours, sprite names, currency text, notification ids, languages,
/// physics layers, PlayerPrefs keys and safe area. Where the code gives no value, a plain one is
/// used (white for "as is" image tints, grey for locked or unavailable, green / yellow / red for
/// go / pending / fail); the currency colours are those of LocalizationKeys.
/// </summary>
public static class StaticConf
{
	#region Languages
	/// <summary>
	/// Language used when the system language is not supported.
	/// </summary>
	public const string DefaultFallbackLanguageString = "English";

	/// <summary>
	/// Languages that have a localization file, in the order ChangeToNextSupportedLanguage
	/// cycles through them (names as in SystemLanguage).
	/// </summary>
	public static readonly List<string> SupportedLanguages = new List<string> { "English", "Italian" };

	public static string SystemLanguageString { get { return Application.systemLanguage.ToString(); } }

	private static string m_currSelectedLanguage;

	/// <summary>
	/// Starts as the system language when it is supported, else the fallback language.
	/// </summary>
	public static string CurrSelectedLanguage
	{
		get
		{
			if(m_currSelectedLanguage == null) {
				string system = SystemLanguageString;
				m_currSelectedLanguage = SupportedLanguages.Contains(system) ? system : DefaultFallbackLanguageString;
			}
			return m_currSelectedLanguage;
		}
		set { m_currSelectedLanguage = value; }
	}
	#endregion

	#region Colours
	public static class ConstColor
	{
		private static readonly Color kWhite = new Color(1f, 1f, 1f);
		private static readonly Color kBlack = new Color(0f, 0f, 0f);
		private static readonly Color kGrey = new Color(0.5f, 0.5f, 0.5f);
		private static readonly Color kGreen = new Color(0f, 0.8f, 0f);
		private static readonly Color kYellow = new Color(1f, 0.8f, 0f);
		private static readonly Color kRed = new Color(0.9f, 0f, 0f);
		private static readonly Color kCyan = new Color(0f, 0.8f, 0.8f);

		// Currency glyph colours (LocalizationKeys.GetRewardToCollectTMString).
		public static readonly Color SoftCurrencyColor = "33CCFF".ToColor();
		public static readonly Color FlightPointsColor = "FF7F00".ToColor();
		private static readonly Color kPremiumCurrencyColor = "3FBB32".ToColor();

		public static readonly Color DefaultTextColor = kWhite;
		public static readonly Color NotifyColor = kRed;

		public static readonly Color LicensesDefault = kWhite;
		public static readonly Color LicensesAvailable = kGreen;
		public static readonly Color LicensesAvailableLight = Color.Lerp(kGreen, kWhite, 0.5f);
		public static readonly Color LicensesInProgress = kYellow;
		public static readonly Color LicensesInProgressLight = Color.Lerp(kYellow, kWhite, 0.5f);
		public static readonly Color LicensesExamAvailable = kCyan;

		public static readonly Color ContractLocked = kGrey;
		public static readonly Color ContractCollectable = kGreen;
		public static readonly Color ContractInProgress = kYellow;
		public static readonly Color ContractSoftReward = SoftCurrencyColor;
		public static readonly Color ContractSoftRewardBg = Color.Lerp(SoftCurrencyColor, kBlack, 0.5f);
		public static readonly Color ContractPremiumReward = kPremiumCurrencyColor;
		public static readonly Color ContractPremiumRewardBg = Color.Lerp(kPremiumCurrencyColor, kBlack, 0.5f);

		public static readonly Color AirportsNotAvailable = kGrey;
		public static readonly Color AirportSelected = kWhite;
		public static readonly Color AirportUnselected = kGrey;

		public static readonly Color FlightActivityObtainLicense = kYellow;
		public static readonly Color FlightActivityFlightNow = kGreen;
		public static readonly Color FlightActivityLocked = kGrey;
		public static readonly Color FlightActivityExpired = kRed;

		public static readonly Color Route0Bg = kGrey;
		public static readonly Color RouteAvailableBg = kGreen;

		public static readonly Color BackgroundNormal = kWhite;
		public static readonly Color BackgroundGrindSoft = SoftCurrencyColor;
		public static readonly Color BackgroundGrindPP = FlightPointsColor;

		public static readonly Color ResultWin = kGreen;
		public static readonly Color ResultFail = kRed;
		public static readonly Color SuccessGreen = kGreen;
		public static readonly Color FailureRed = kRed;
		public static readonly Color FailureDarkRed = new Color(0.5f, 0f, 0f);

		public static readonly Color ControlColor = kWhite;

		/// <summary>
		/// Easy to hard; DifficultyView blends the last three.
		/// </summary>
		public static readonly Color[] DifficultyBarColors = { kGreen, kYellow, kRed };

		public static Color GetColorFromRankingState(bool locked)
		{
			return locked ? kGrey : kWhite;
		}

		public static Color GetLeaderboardTextColor(bool selected)
		{
			return selected ? kBlack : kWhite;
		}

		public static Color GetLicenseStatusColor(LicenseData.LicenseStatus status)
		{
			switch(status) {
				case LicenseData.LicenseStatus.AVAILABLE:
					return LicensesAvailable;
				case LicenseData.LicenseStatus.EXAM:
					return LicensesExamAvailable;
				case LicenseData.LicenseStatus.IN_PROGRESS:
					return LicensesInProgress;
				case LicenseData.LicenseStatus.COMPLETED:
					return LicensesDefault;
				default:
					return ContractLocked;
			}
		}

		public static Color GetColorFromState(RW_FlightActivityState state)
		{
			switch(state) {
				case RW_FlightActivityState.PLAYABLE:
					return FlightActivityFlightNow;
				case RW_FlightActivityState.OBTAIN_LICENSE:
					return FlightActivityObtainLicense;
				case RW_FlightActivityState.EXPIRED:
					return FlightActivityExpired;
				default:
					return FlightActivityLocked;
			}
		}

		public static Color GetWarningColor(RW_FlightActivity.WarningLevel level)
		{
			switch(level) {
				case RW_FlightActivity.WarningLevel.LOW:
					return kGreen;
				case RW_FlightActivity.WarningLevel.MEDIUM:
					return kYellow;
				case RW_FlightActivity.WarningLevel.HIGH:
					return kRed;
				default:
					return kGrey;
			}
		}
	}
	#endregion

	#region Sprite names
	/// <summary>
	/// Sprite names in the menu atlas ("icon_" names, as the other atlas lookups use).
	/// </summary>
	public static class IconName
	{
		/// <summary>
		/// Picture of an aircraft: "img_" + its id.
		/// </summary>
		public static string GetImageName(string aircraftID)
		{
			return "img_" + aircraftID;
		}

		public static string GetLicenseStatusIcon(LicenseData.LicenseStatus status)
		{
			switch(status) {
				case LicenseData.LicenseStatus.IN_PROGRESS:
					return "icon_timer";
				case LicenseData.LicenseStatus.EXAM:
					return "icon_exam";
				case LicenseData.LicenseStatus.AVAILABLE:
					return "icon_available";
				case LicenseData.LicenseStatus.COMPLETED:
					return "icon_completed";
				default:
					return "icon_locked";
			}
		}

		/// <summary>
		/// "icon_" + the type name, e.g. "icon_TAKEOFF".
		/// </summary>
		public static string GetFlightActivityTypeIcon(RW_FlightActivityType type)
		{
			return "icon_" + type.ToString();
		}
	}
	#endregion

	#region Text
	public static class DialogFormatting
	{
		// Currency glyphs of the game font and their colours, as LocalizationKeys writes them.
		private const string kSoftGlyph = "Ʋ";
		private const string kFlightPointsGlyph = "Ʊ";
		private const string kPremiumGlyph = "Ƴ";
		private const string kSoftMarkup = "<color=#33ccff>" + kSoftGlyph + "</color>";
		private const string kFlightPointsMarkup = "<color=#ff7f00>" + kFlightPointsGlyph + "</color>";
		private const string kPremiumMarkup = "<color=#3fbb32>" + kPremiumGlyph + "</color>";

		/// <summary>
		/// The translated text of key, with each currency glyph in it coloured.
		/// </summary>
		public static string GetCurrencyFormattedTranslatedText(string key)
		{
			string text = Localization.Get(key);
			if(string.IsNullOrEmpty(text)) {
				return text;
			}
			return text.Replace(kSoftGlyph, kSoftMarkup)
				.Replace(kFlightPointsGlyph, kFlightPointsMarkup)
				.Replace(kPremiumGlyph, kPremiumMarkup);
		}

		/// <summary>
		/// The coloured glyph of a PlayFab virtual currency code: "SF" soft, "PP" flight points,
		/// "PM" premium. Other codes are returned as they are.
		/// </summary>
		public static string GetCurrencyFromattedFromPlayfabKey(string currency)
		{
			switch(currency) {
				case "SF":
					return kSoftMarkup;
				case "PP":
					return kFlightPointsMarkup;
				case "PM":
					return kPremiumMarkup;
				default:
					return currency;
			}
		}
	}
	#endregion

	#region Notifications
	public static class Notifications
	{
		public const int DAY_IN_SECONDS = 24 * 60 * 60;

		// Id ranges kept clear of the fixed ids (987, 112211, 123123) that GaEvents knows.
		private const int kReminderBaseID = 5000;
		private const int kContractEndBaseID = 600000;
		private const int kContractEndIDRange = 100000;

		/// <summary>
		/// Days after the last start on which a reminder is sent.
		/// </summary>
		public static readonly int[] reminderDays = { 1, 3, 7 };

		public static int GetReminderNotificationID(int reminderIndex)
		{
			return kReminderBaseID + reminderIndex;
		}

		/// <summary>
		/// Id of the "contract ended" notification, the same for the same contract id in every
		/// run.
		/// </summary>
		public static int GetContractEndNotificationID(UserContractData contract)
		{
			int hash = 0;
			string id = contract.ContractID ?? string.Empty;
			for(int i = 0; i < id.Length; i++) {
				hash = (hash * 31 + id[i]) % kContractEndIDRange;
			}
			return kContractEndBaseID + hash;
		}
	}
	#endregion

	#region Gameplay
	public static class Skill
	{
		/// <summary>
		/// The change-altitude and change-autopilot instructions (skill ids changealtitude1-3,
		/// changeautopilot1-3).
		/// </summary>
		public static bool IsAltitudeOrAutopilot(SkillData skill)
		{
			if(skill == null) {
				return false;
			}
			string id = skill.SkillID;
			return id.StartsWith("changealtitude") || id.StartsWith("changeautopilot");
		}
	}

	public static class FakeData
	{
		/// <summary>
		/// The carrier code of a made-up flight: one of the airlines the game knows, so its name and
		/// colours can be shown.
		/// </summary>
		public static string GetRandomFakeAirlineCode(System.Random random)
		{
			List<AirlineData> airlines = RW_Main.AirlineStaticData.Airlines;
			return airlines[random.Next(airlines.Count)].IATA;
		}
	}

	/// <summary>
	/// Physics layers of the aircraft colliders. A layer holds its index in value, and casts to
	/// int.
	/// </summary>
	public static class ColliderLayers
	{
		public struct Layer
		{
			public readonly int value;

			public Layer(int value)
			{
				this.value = value;
			}

			public static explicit operator int(Layer layer)
			{
				return layer.value;
			}
		}

		/// <summary>
		/// The player's aircraft.
		/// </summary>
		public static readonly Layer aereoLayer = new Layer(8);

		/// <summary>
		/// The other (AI) aircraft.
		/// </summary>
		public static readonly Layer aiaereoLayer = new Layer(9);
	}
	#endregion

	#region Settings and screen
	public static class PlayerPrefsKey
	{
		/// <summary>
		/// The user settings that RPlayerSettings loads and Clear resets.
		/// </summary>
		public static readonly string[] userPrefsKeys = {
			"s_airplane", "audio_master", "music", "music_volume", "sfx", "radio", "subtitle", "assisted_path", "flight_mode"
		};
	}

	public static class SafeAreaConf
	{
		/// <summary>
		/// Size in pixels of the part of the screen not covered by notches or rounded corners.
		/// </summary>
		public static Vector2 GetSafeSize()
		{
			return Screen.safeArea.size;
		}
	}
	#endregion
}
