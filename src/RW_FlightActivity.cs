/*
 * Models one playable step of a flight, such as a takeoff, a landing or a whole flight, and links
 * it both ways to its flight and, when one exists, to the user's slot. The four-argument
 * constructor copies flight details into the slot and applies any challenge settings. When the
 * server is present, it then draws a difficulty and an action time, refreshes the state (which
 * loads the license) and only then computes rewards, because SetReward needs that license. One
 * seeded random generator is shared by these draws and by later warning generation, so the order
 * of calls shapes the values. Per-skill warnings are built lazily from the difficulty, and
 * activities sort by date or by reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RW_FlightActivity : IComparable<RW_FlightActivity>
{
    #region Contants

    public const int LandingPlayableDelayMinutes = 4;
    public const int LandingInFlightPlaySec = 60;
    public const int TakeoffInFlightPlaySec = 40;
    public const int TaxiStandardDurationSecs = 600; // 10Minutes
    public const float TaxiStandardDurationMins = 10f;

    #endregion //'CONSTANTS'

    #region Public Members
    
    public RW_Flight Flight;
    public RW_FlightActivityType Type;
    /// <summary>
    /// Replaced by "Challenge" and the challenge's own level type when the slot carries a valid
    /// challenge.
    /// </summary>
    public string LevelName = "Live";
    public Type LevelClass = typeof(Level_Live);
    public DateTime ExpireDate;
    public RW_FlightActivityState State;

    /// <summary>
    /// Drawn in the constructor from the range zero up to, but not including, the slot data's
    /// maximum for this type. It stays 0 for a takeoff with zero difficulty, or when the server is
    /// absent.
    /// </summary>
    public int AddictiveTimeSec;
    public int SimulationPPMaxReward;
    public int SimulationSoftMaxReward;
    public int CurrFlightTimeSoftReward;

    /// <summary>
    /// Not set here; IsEasy reports true whenever CurrPPMaxReward differs from
    /// SimulationPPMaxReward.
    /// </summary>
    public int CurrSoftMaxReward;
    public int CurrPPMaxReward;

    //the time in gametime
    public int ActivityGameStartTS;

    /// <summary>
    /// Assigned only in the four-argument constructor, and only when the server is present;
    /// SetReward branches on it.
    /// </summary>
    private GrindRewardType m_grindRewardType;

    #endregion

    #region Private Members 

    /// <summary>
    /// Starts with three skill classes at NONE, and GenerateWarningsFromDifficulty overwrites
    /// entries in place.
    /// </summary>
    private Dictionary<SkillData.SkillClass, WarningLevel> m_warnings = new Dictionary<SkillData.SkillClass, WarningLevel>() { { SkillData.SkillClass.Failure, WarningLevel.NONE }, { SkillData.SkillClass.Communications, WarningLevel.NONE }, { SkillData.SkillClass.Weather, WarningLevel.NONE } };
    /// <summary>
    /// Lies between 0 and 1 after the constructor's min, and GenerateWarningsFromDifficulty scales
    /// it by HIGH.
    /// </summary>
    public float NormalizedDifficulty;
    /// <summary>
    /// Set once warnings are built, so the Warnings getter builds them at most once.
    /// </summary>
    private bool isWarningGenerated = false;
    /// <summary>
    /// Divisor that maps the player's integer maximum difficulty onto the 0..1 scale; a maximum of
    /// 9 gives 1.
    /// </summary>
    private const float KMaxWarning = 9f;

    public LicenseData ExamLicense;

    public RW_ChallengeType ChallengeType;

    public LicenseData LicenseData;

    /// <summary>
    /// Seeded from GetHashCode, which is the flight's hash, so every activity built for the same
    /// flight draws the same sequence.
    /// </summary>
    private System.Random m_rndForRewardAndDifficulty;
    #endregion //'MEMBERS'

    #region C'tor

    /// <summary>
    /// Lightweight form: it only links the flight and sets the state, leaving the slot, expiry
    /// date, difficulty and rewards at their defaults.
    /// </summary>
    public RW_FlightActivity(RW_Flight flight, RW_FlightActivityState state)
    {
        Flight = flight;
        Flight.FlightActivity = this;
        this.State = state;
    }

    public RW_FlightActivity(RW_Flight flight, RW_FlightActivityType type) : this(flight, type, null, GrindRewardType.SOFT)
    {
    }

    public RW_FlightActivity(RW_Flight flight, UserSlotData slot) : this(flight, slot.ActivityType, slot, GrindRewardType.SOFT)
    {
    }

    public RW_FlightActivity(RW_Flight flight, UserSlotData slot, GrindRewardType rewardType) : this(flight, slot.ActivityType, slot, rewardType)
    {
    }

    /// <summary>
    /// The main constructor: the other overloads route here with a null slot or SOFT reward type by
    /// default.
    /// </summary>
    public RW_FlightActivity(RW_Flight flight, RW_FlightActivityType type, UserSlotData slot, GrindRewardType grindRewardType)
    {
        this.Flight = flight;
        this.Flight.FlightActivity = this;
        this.Type = type;
        this.UserSlot = slot;

        // Derived from the flight by type; a challenge later replaces it with an arrival-based
        // date.
        this.ExpireDate = flight.GetActivityDateFromType(this.Type);

        if (UserSlot != null)
        {
            // Back-link set even for a recharging slot, whose flight data is left untouched below.
            UserSlot.Activity = this;
        }
        //This restore Flight data in UserSlot
        if (UserSlot != null && !UserSlot.isRecharging)
        {
            UserSlot.FlightID = Flight.flightID;
            UserSlot.FlightNumber = Flight.flightNumber;
            UserSlot.ActivityType = this.Type;

            // A valid challenge from the slot overrides the type, the level and the expiry, which
            // becomes the arrival date plus the configured minute offset.
            this.ChallengeType = UserSlot.ChallengeType;
            if (this.isChallenge)
            {
                var config = ChallengeConfigs.GetChallengeConfig(ChallengeType);
                Type = config.activityType;
                LevelName = "Challenge";
                LevelClass = ChallengeType.GetSystemType();
                this.ExpireDate =  flight.arrivalDate.AddMinutes(config.minuteOffset);
            }

            // Written after the challenge override, so the slot stores the final expiry.
            UserSlot.ExpireDate = this.ExpireDate.ToTimeStamp();
            UserSlot.Duration = Mathf.RoundToInt(flight.flightTime);
            UserSlot.CarrierID = flight.carrierFsCode;
            // Whole-hour offsets between each terminal's local date and its other date; the int
            // cast truncates, so a 5.5-hour gap is stored as 5.
            int arrivalTzOffset = (int) (flight.arrivalTerminalDateLocal - flight.arrivalTerminalDate).TotalHours;
            int departureTzOffset = (int) (flight.departureTerminalDateLocal - flight.departureTerminalDate).TotalHours;
            // For a landing, the other airport is the departure one and the activity's own offset
            // is the arrival offset; for every other type, the two sides swap.
            UserSlot.OtherAirportID = this.Type.IsLanding() ? flight.departureAirport.Ident : flight.arrivalAirport.Ident;
            UserSlot.AirportTZOffset = this.Type.IsLanding() ? arrivalTzOffset : departureTzOffset;
            UserSlot.OtherAirportTZOffset = this.Type.IsLanding() ? departureTzOffset : arrivalTzOffset;
        }
        m_rndForRewardAndDifficulty = new System.Random(this.GetHashCode());
        // Without the server, difficulty, action time, state and rewards all stay at their
        // defaults.
        if (ApplicationContext.current.serverPlayFab != null)
        {
            var servePlayFab = ApplicationContext.current.serverPlayFab;
            var maximumDifficulty = servePlayFab.playerData.GetMaxDifficulty(this.Flight.AircraftID, type);
            var emergencyWindowForLv = servePlayFab.datasets.GetEmergencyDistributionAt(servePlayFab.playerData.level);
            // The difficulty is the smaller of the level's random emergency draw and the aircraft
            // cap. For example, a draw of 0.7 with a maximum difficulty of 3 gives min(0.7, 3/9) ≈
            // 0.333.
            NormalizedDifficulty = Mathf.Min(emergencyWindowForLv.GetRandomEmergency(m_rndForRewardAndDifficulty), (maximumDifficulty / KMaxWarning));


            // Takeoffs with zero difficulty skip the action-time draw, so later draws from the
            // shared generator shift by one for them.
            if (!type.IsTakeoff() || NormalizedDifficulty > 0f)
            {
                SlotData currSlotData = servePlayFab.datasets.GetSlotDistributionByHubCount(servePlayFab.playerData.userAirports.Count);
                AddictiveTimeSec = m_rndForRewardAndDifficulty.Next(currSlotData.GetActionTMax(this.Type));
            }

            // Must run before SetReward, which reads the LicenseData this call may load.
            this.RefreshState();

            m_grindRewardType = grindRewardType;
            SetReward();
        }
    }

    #endregion //'C'TOR'

    #region Properties

    public bool IsRewardInSoft
    {
        get { return m_grindRewardType == GrindRewardType.SOFT; }
    }

    /// <summary>
    /// True when CurrPPMaxReward has been set to something other than the simulated PP maximum.
    /// </summary>
    public bool IsEasy
    {
        get { return SimulationPPMaxReward != CurrPPMaxReward; }
    }

    /// <summary>
    /// Generation is skipped until the server is initialized, so an early read returns all NONE and
    /// a later read tries again.
    /// </summary>
    public Dictionary<SkillData.SkillClass, WarningLevel> Warnings
    {
        get
        {
            if (!isWarningGenerated)
            {
                GenerateWarningsFromDifficulty();
            }

            return m_warnings;
        }
    }
    public bool isExam => this.ExamLicense != null;

    //Contract Data
    public bool isContractActivity => UserSlot != null && UserSlot.isContractSlot;

    /// <summary>
    /// A grind activity has a slot that is neither an exam nor a contract slot.
    /// </summary>
    public bool isGrindActivity => !this.isExam && !this.isContractActivity && UserSlot != null;

    public bool isOnTwoHub => this.Flight != null && this.Flight.arrivalAirport.IsManaged && this.Flight.departureAirport.IsManaged; 

    /// <summary>
    /// Any challenge value above INVALID counts as a challenge.
    /// </summary>
    public bool isChallenge => ChallengeType > RW_ChallengeType.INVALID;

    public UserSlotData UserSlot
    {
        get; private set;
    }

    /// <summary>
    /// True once the state still says RECHARGING but the slot itself has stopped recharging,
    /// meaning a state refresh is due.
    /// </summary>
    public bool isRefreshable
    {
        get
        {
            var value = this.State == RW_FlightActivityState.RECHARGING && !this.UserSlot.isRecharging;
            return value;
        }
    }

    /// <summary>
    /// Needs a playable state, grind-only listing or a contract slot, and a non-recharging slot
    /// that holds a flight ID.
    /// </summary>
    public bool isSelectable
    {
        get
        {
            return this.State == RW_FlightActivityState.PLAYABLE && (RW_Main.FlightlistOnlyShowGrinds || this.isContractActivity) && this.UserSlot != null && !this.UserSlot.isRecharging && !string.IsNullOrEmpty(this.UserSlot.FlightID);
        }
    }
    #endregion //'PROPERTIES'

    #region Methods
    public void SetAsExam(LicenseData licenseData)
    {
        ExamLicense = licenseData;
    }

    // return the activity expired date in the player timezone
    public DateTime ActivityDateLocal => ExpireDate.ToLocalTime();

    /// <summary>
    /// The Airport where this activity must be done , taxi/takeoff on departure, approach/landing on arrival
    /// </summary>
    public RW_Airport ActivtyAirport => this.Type < RW_FlightActivityType.LANDING ? this.Flight.departureAirport : this.Flight.arrivalAirport;

    /// <summary>
    /// Returns -1 when no slot is attached.
    /// </summary>
    public int GetSlotID()
    {
        return UserSlot != null ? UserSlot.SlotID : -1;
    }    

    /// <summary>
    /// Delegates to the flight, so activities on the same flight hash and compare as equal.
    /// </summary>
    public override int GetHashCode()
    {
        return Flight.GetHashCode();
    }

    /// <summary>
    /// Accepts either another activity, compared by flight hash, or a slot, compared against this
    /// activity's own slot hash; anything else is unequal.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        var flightAct = obj as RW_FlightActivity;
        var userSlotObj = obj as UserSlotData;

        if (flightAct != null)
            return GetHashCode().Equals(flightAct.GetHashCode());
        else if (userSlotObj != null && UserSlot != null)
            return UserSlot.GetHashCode().Equals(userSlotObj.GetHashCode());

        return false;
    }

    /// <summary>
    /// Acts only with a slot that is not recharging. It loads the last license for the aircraft
    /// once, marks RECHARGING while the refresh date is still ahead, and forces LOCKED when there
    /// is no license. Otherwise it recomputes the state only if the current one counts as
    /// refreshable.
    /// </summary>
    public void RefreshState()
    {
        //Activity states
        if (this.UserSlot != null && !this.UserSlot.isRecharging)
        {
            if (LicenseData == null)
                LicenseData = ApplicationContext.current.serverPlayFab.playerData.GetLastLicenseCompleted(Flight.AircraftID);
            //refreshing case
            if (this.UserSlot != null && this.UserSlot.RefreshFinishDate.ToSystemDateTime() > RW_Main.TimeUtc)
                this.State = RW_FlightActivityState.RECHARGING;

            //in case of no license available yet, this activity is locked
            if (LicenseData == null)
                State = RW_FlightActivityState.LOCKED;
            else
            {
                // IsRefreshable excludes the states from PLAYABLE through LOCKED in the enum's
                // declaration order.
                if (State.IsRefreshable())
                {
                    State = FlightActivityUtils.GetActivityState(this);
                }
            }
        }
    }
    /*
     This function is use to calcolate the reward for the acitivty 
     After this function has been call SimulationPPMaxReward , SimulationSoftMaxReward 
     will contain the difficulty normalized max reward for the activity . FlightTime soft reward is the rewared for the whole airfime 
    You can call this function every time you update a slot and need the "fake" normalized reward .
    */
    void SetReward()
    {
        // No license means every simulated reward is zero.
        if (LicenseData == null)
        {
            SimulationPPMaxReward = 0;
            SimulationSoftMaxReward = 0;
            CurrFlightTimeSoftReward = 0;
        }
        else if (isGrindActivity)
        {
            var datasets = ApplicationContext.current.serverPlayFab.datasets;
            var playerData = ApplicationContext.current.serverPlayFab.playerData;
            // Slot data chosen by the player's hub count supplies the PP and soft reward
            // multipliers.
            SlotData currSlotVCSRewMult = datasets.GetSlotDistributionByHubCount(playerData.userAirports.Count);

            if (m_grindRewardType == GrindRewardType.FP)
            {
                // FP rewards pay PP only; for example, a license PP reward of 100 with a 1.5
                // multiplier gives 150.
                SimulationPPMaxReward = Mathf.RoundToInt(LicenseData.PPReward * currSlotVCSRewMult.PPRewMult);
                SimulationSoftMaxReward = 0;
            }
            else if (m_grindRewardType == GrindRewardType.SOFT)
            {
                SimulationPPMaxReward = 0;

                SimulationSoftMaxReward = LicenseData.GetReward(this);
                SimulationSoftMaxReward = Mathf.RoundToInt(SimulationSoftMaxReward * currSlotVCSRewMult.VCSRewMult);

                //Them we add the supervision variation
                float supervisionRewardWindow = RandomExtension.Next(m_rndForRewardAndDifficulty, -LicenseData.GrindRewVariation, LicenseData.GrindRewVariation);
                // The soft base is scaled, then shifted by a variation drawn within plus or minus
                // the license's limit. For example, 200 × 1.2 = 240; a draw of 0.1 adds 24 to make
                // 264, and an emergency multiplier of 0.25 then gives 264 × 1.25 = 330.
                SimulationSoftMaxReward += Mathf.RoundToInt(SimulationSoftMaxReward * supervisionRewardWindow);

                //Them we apply the emergency fluctuation so the higher the rank the more valitile the emergency get
                float emergecyFluctuation = 1f + datasets.GetFlightMultiplierByDifficultyNormalized(NormalizedDifficulty);
                SimulationSoftMaxReward = Mathf.RoundToInt(SimulationSoftMaxReward * emergecyFluctuation);

                CurrFlightTimeSoftReward = 0;
                // Only a whole-flight activity earns the extra airtime reward, scaled by the same
                // multiplier.
                if (Type == RW_FlightActivityType.FLIGHT_COMPLETE)
                {
                    CurrFlightTimeSoftReward = LicenseData.GetFlightTimeReward(Flight.flightTime);
                    CurrFlightTimeSoftReward = Mathf.RoundToInt(CurrFlightTimeSoftReward * currSlotVCSRewMult.VCSRewMult);
                }
            }


        }
        else
        {
            // Exams, contracts and slotless activities take the license PP reward unscaled, and
            // their soft values are left unchanged.
            SimulationPPMaxReward = LicenseData.PPReward;
        }
    }

    /// <summary>
    /// Runs only once and only after the server is initialized. It maps the difficulty onto the
    /// warning scale, then picks one, two or all three skills depending on the level and its
    /// fractional part.
    /// </summary>
    public void GenerateWarningsFromDifficulty()
    {
        if (!isWarningGenerated && ApplicationContext.current.isServerPlayfabInitialized)
        {

            var maxDifficultyBySkills = ApplicationContext.current.serverPlayFab.playerData.GetMaxDifficulties(Flight.AircraftID, Type);

            // For example, a difficulty of 0.5 scales to 1.5, which gives an overall level of 2
            // and a fractional part of 0.5, selecting the middle branch.
            float scaleToEnum1 = NormalizedDifficulty * (int)WarningLevel.HIGH;
            int overallWarnigLevel = Mathf.CeilToInt(scaleToEnum1);
            // Despite its name, this holds the fractional part of the scaled value.
            float distanceToCeiled = scaleToEnum1 - Mathf.FloorToInt(scaleToEnum1);

            // Up to LOW one skill gets the level. Above it a second skill gets a lower one, and from
            // .95 of the way to the next level all three get it.
            if (scaleToEnum1 < 1)
            {
                // Sorting with a comparer that returns -1 or 0 at random reorders the skills,
                // using a fresh unseeded generator, so the skill chosen differs between runs.
                List<SkillData.SkillClass> skillsMaxToRandomized = maxDifficultyBySkills.Keys.ToList();
                System.Random rng = new System.Random();
                skillsMaxToRandomized.Sort((x, y) => rng.Next(-1, 1));
                for (int i = 0; i < maxDifficultyBySkills.Count; i++)
                {
                    // Below 1, the overall level is 0 or 1, and the first skill in that order
                    // whose cap reaches it takes the level; if none qualifies, no warning is set.
                    if (maxDifficultyBySkills[skillsMaxToRandomized[i]] >= overallWarnigLevel)
                    {
                        m_warnings[skillsMaxToRandomized[i]] = (WarningLevel)overallWarnigLevel;
                        break;
                    }
                }
            }
            else if (distanceToCeiled < .95f)
            {
                List<SkillData.SkillClass> skillsMaxToRandomized = maxDifficultyBySkills.Keys.ToList();
                System.Random rng = new System.Random();
                skillsMaxToRandomized.Sort((x, y) => rng.Next(-1, 1));
                // Control acts as a marker for "no main skill found", which skips the secondary
                // warning.
                var mainSkill = SkillData.SkillClass.Control;
                for (int i = 0; i < maxDifficultyBySkills.Count; i++)
                {
                    if (maxDifficultyBySkills[skillsMaxToRandomized[i]] >= overallWarnigLevel)
                    {
                        mainSkill = skillsMaxToRandomized[i];
                        m_warnings[skillsMaxToRandomized[i]] = (WarningLevel)overallWarnigLevel;
                        break;
                    }
                }
                if (mainSkill != SkillData.SkillClass.Control)
                for (int i = 0; i < maxDifficultyBySkills.Count; i++)
                    {
                        if (mainSkill != skillsMaxToRandomized[i])
                        {
                            if (maxDifficultyBySkills[skillsMaxToRandomized[i]] > 0)
                            {
                                // Next's upper bound is exclusive, so the secondary level lies
                                // strictly below both the overall level and that skill's cap; for
                                // example, an overall level of 2 and a cap of 3 give 0 or 1.
                                m_warnings[skillsMaxToRandomized[i]] = (WarningLevel)m_rndForRewardAndDifficulty.Next(0, Mathf.Min(overallWarnigLevel, maxDifficultyBySkills[skillsMaxToRandomized[i]]));
                                break;
                            }
                        }
                    }
            }
            else
            {
                // From .95 upward, each of the three skills takes the overall level capped by its
                // own maximum; for example, 1.97 gives level 2.
                m_warnings[SkillData.SkillClass.Failure] = (WarningLevel)Mathf.Min(overallWarnigLevel, maxDifficultyBySkills[SkillData.SkillClass.Failure]);
                m_warnings[SkillData.SkillClass.Communications] = (WarningLevel)Mathf.Min(overallWarnigLevel, maxDifficultyBySkills[SkillData.SkillClass.Communications]);
                m_warnings[SkillData.SkillClass.Weather] = (WarningLevel)Mathf.Min(overallWarnigLevel, maxDifficultyBySkills[SkillData.SkillClass.Weather]);
            }


            // The flag is set even when no skill qualified.
            isWarningGenerated = true;
        }

    }
    #endregion

    #region Sorting 


    /// <summary>
    /// The cast throws for objects of other types.
    /// </summary>
    public int CompareTo(object obj)
    {
        return CompareTo((RW_FlightActivity)obj);
    }

    /// <summary>
    /// Compare current RW_FlightActivity to another and order them by date (then reward for the same date)
    /// </summary>
    /// <param name="obj">RW_FlightActivity to compare</param>
    /// <returns></returns>
    public int CompareTo(RW_FlightActivity obj)
    {
        // A null argument sorts before this activity.
        if (obj == null) return 1;
        return DateTime.Compare(this.ExpireDate, obj.ExpireDate);
    }

    public static IComparer<RW_FlightActivity> DateAscending()
    {
        return new RW_FlightActivityDateComparer();
    }

    public static IComparer<RW_FlightActivity> RewardDescending()
    {
        return new RW_FlightActivityRewardComparer();
    }

    /// <summary>
    /// Orders by date, weighted by a million, then puts higher states first and higher PP rewards
    /// first; null activities sort to the front.
    /// </summary>
    public class RW_FlightActivityDateComparer : IComparer<RW_FlightActivity>
    {
        int IComparer<RW_FlightActivity>.Compare(RW_FlightActivity a, RW_FlightActivity b)
        {
            RW_FlightActivity activityA = a as RW_FlightActivity;
            RW_FlightActivity activityB = b as RW_FlightActivity;
            if (activityA == null && activityB == null)
                return 0;
            else if (activityA == null)
                return -1;
            else if (activityB == null)
                return 1;
            else
                return activityA.ExpireDate.CompareTo(activityB.ExpireDate) * 1000000 +          //So far we will never have more that 2147 Reward
                       (int)activityB.State - (int)activityA.State +
                       activityB.SimulationPPMaxReward.CompareTo(activityA.SimulationPPMaxReward);
        }
    }

    /// <summary>
    /// Puts higher PP rewards first, weighted by a million, then adds the date order and the state
    /// difference together as the tiebreak; null activities sort to the front.
    /// </summary>
    public class RW_FlightActivityRewardComparer : IComparer<RW_FlightActivity>
    {
        int IComparer<RW_FlightActivity>.Compare(RW_FlightActivity a, RW_FlightActivity b)
        {
            RW_FlightActivity activityA = a as RW_FlightActivity;
            RW_FlightActivity activityB = b as RW_FlightActivity;

            if (activityA == null && activityB == null)
                return 0;
            else if (activityA == null)
                return -1;
            else if (activityB == null)
                return 1;
            else
                return activityB.SimulationPPMaxReward.CompareTo(activityA.SimulationPPMaxReward) * 1000000 +          //So far we will never have more that 2147 Reward
                       activityA.ExpireDate.CompareTo(activityB.ExpireDate) +
                       (int)activityB.State - (int)activityA.State;
        }
    }

    /// <summary>
    /// HIGH's value of 3 is the scale GenerateWarningsFromDifficulty multiplies the normalized
    /// difficulty by.
    /// </summary>
    public enum WarningLevel
    {
        NONE = 0,
        LOW = 1,
        MEDIUM = 2,
        HIGH = 3
    }

    #endregion //'SORTING'  
}
