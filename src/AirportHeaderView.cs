/*
 * Fills a header panel for one airport from the player's per-aircraft airport data. It shows
 * either an unlocked layout (title, weather, local time, route reward and the current contract) or
 * a locked layout (weather detail, local info and wind), plus an action button whose label, color
 * and click handler follow the airport's state. Init must run first, because it stores the sprite
 * atlas and the outward callbacks that every click handler forwards to. Show stores the airport
 * and calls Refresh, which rebuilds all content. Refresh and Hide then defer a one-shot report of
 * the header's height to the next canvas render.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine.Events;

public class AirportHeaderView : MonoBehaviour
{
    #region header common fields
    /// <summary>
    /// Its rect height is the value OnHeaderHeightChanged reports when the canvas is about to
    /// render.
    /// </summary>
    [SerializeField]
    RectTransform m_rectTransform;

    /// <summary>
    /// Receives the header height in the rect's units; Dispose clears all subscribers.
    /// </summary>
    public event Action<float> OnHeaderHeightChanged;

    #endregion

    #region header unclocked fields
    [Header("Airport Unlocked Fields")]
    [SerializeField] GameObject m_headerUnlocked;
    [SerializeField] TextLocalized m_unlockedTitleText;
    [SerializeField] Image m_unlockedWeatherInfoIcon;
    [SerializeField] TextLocalized m_unlockedWeatherInfoText;
    [SerializeField] TextLocalized m_unlockedTimeText;
    [SerializeField] GameObject m_unlockedRoutesRewardContainer;
    [SerializeField] TextLocalized m_unlockedRoutesReward;
    [SerializeField] TextLocalized m_unlockedRoutesRewardTime;
    [SerializeField] UIBaseButton m_unlocked3dViewButton;

    [SerializeField]
    ContractStateView m_contractInProgress;
    [SerializeField]
    ContractStateView m_contractCompleted;
    [SerializeField]
    ContractStateView m_contractExpired;
    #endregion

    #region header locked fields
    [Header("Airport Locked Fields")]
    [SerializeField] GameObject m_headerLocked;
    [SerializeField] TextLocalized m_lockedTitleText;
    [SerializeField] Image m_weatherBackground;
    [SerializeField] Image m_lockedWeatherInfoIcon;
    [SerializeField] TextLocalized m_lockedWeatherInfoText;
    [SerializeField] TextLocalized m_lockedLocalInfoText;
    [SerializeField] Image m_lockedWindInfoIcon;
    [SerializeField] TextLocalized m_lockedWindInfoText;
    [SerializeField] UIBaseButton m_locked3dViewButton;

    [SerializeField] UIBaseButton m_actionButton;
    [SerializeField] Image m_actionButtonColor;
    #endregion

    /// <summary>
    /// Names given to the action button's GameObject in Refresh, one per locked state, so the
    /// object's name matches the state it was last set up for.
    /// </summary>
    const string ACTION_NAME_NOT_AVAILABLE = "ACTION_NOT_AVAILABLE";
    const string ACTION_NAME_REQ_LIC = "ACTION_REQ_LIC";
    const string ACTION_NAME_REQ_LVL = "ACTION_REQ_LVL";
    const string ACTION_NAME_PURCHASE = "ACTION_PURCHASE";

    SpriteAtlas m_atlas;
    RW_Airport m_airport;
    /// <summary>
    /// Per-aircraft state of m_airport for the airplane shown in the flight list; it decides which
    /// header is active and how the action button is set up.
    /// </summary>
    AirportForAircraftData m_airportDataInfo;
    /// <summary>
    /// Contract in progress on that airplane, reset on every Refresh; the contract click handlers
    /// read it at click time, not when they are bound.
    /// </summary>
    UserContractData m_contract;

    /// <summary>
    /// Outward callbacks stored by Init; each Handle method below forwards to one of them through
    /// InvokeSafe.
    /// </summary>
    Action View3DClick;
    Action NotAvailableClicked;
    Action<string> LicenseRequiredClicked;
    Action LevelRequiredClicked;
    Action<string> PurchaseClicked;
    Action ContractExpired;
    Action<UserContractData> CollectClick;
    Action<UserContractData> IncreaseRewardClick;
    Action<UserContractData> RemoveContractClick;
    Action<UserContractData> WinContractClick;

    

    private void Awake()
    {
        m_unlockedRoutesRewardTime.SetKey("route_reward_time");
    }

    public void Init(SpriteAtlas atlas,
                     Action onView3DClick,
                     Action onNotAvailableClick,
                     Action<string> onLicenseRequiredClick,
                     Action onLevelRequiredClick,
                     Action<string> onPurchaseClick,
                     Action onContractExpired,
                     Action<UserContractData> onCollectClick,
                     Action<UserContractData> onIncreaseRewardClick,
                     Action<UserContractData> onRemoveContractClick)
    {
    
        m_atlas = atlas;
        View3DClick = onView3DClick;
        NotAvailableClicked = onNotAvailableClick;
        LicenseRequiredClicked = onLicenseRequiredClick;
        LevelRequiredClicked = onLevelRequiredClick;
        PurchaseClicked = onPurchaseClick;
        ContractExpired = onContractExpired;
        CollectClick = onCollectClick;
        IncreaseRewardClick = onIncreaseRewardClick;
        RemoveContractClick = onRemoveContractClick;

        // The locked header's 3D button gets no handler and stays disabled, so only the unlocked
        // header can open the 3D view.
        m_locked3dViewButton.Init(null);
        m_locked3dViewButton.SetInteractable(false);
        m_unlocked3dViewButton.Init(HandleView3DClick);
       
    }
   
    public void Show(string airportIdent)
    {
        // Looks the airport up by its ident; a null result makes Refresh hide both headers.
        m_airport = RW_Main.GetAirport(airportIdent);
        Refresh();
    }

    public void Show(RW_Airport airport)
    {
        m_airport = airport;
        Refresh();
    }

    /// <summary>
    /// Rebuilds the header from m_airport, or falls back to Hide when there is none; it reads
    /// m_atlas and the buttons set up in Init.
    /// </summary>
    public void Refresh()
    {
        // CONTRACTS SECTION
        m_contract = null;
        // All three contract views start hidden so that at most one of them is shown after this
        // pass.
        m_contractInProgress.Hide();
        m_contractCompleted.Hide();
        m_contractExpired.Hide();
        // END OF CONTRACTS SECTION

        if (m_airport != null)
        {
            ServerPlayFab serverPlayfab = ApplicationContext.current.serverPlayFab;

            m_airportDataInfo = serverPlayfab.playerData.GetAirportForAircraftData(RW_Main.FlightlistAirplane.AirplaneID, m_airport.Ident);

            // Only CONTRACT_IN_PROGRESS and AVAILABLE count as open; every other state shows the
            // locked header with the action button.
            bool isAvailable = m_airportDataInfo.airportState == AirportForAircraftData.AirportState.CONTRACT_IN_PROGRESS ||
                               m_airportDataInfo.airportState == AirportForAircraftData.AirportState.AVAILABLE;

            m_headerUnlocked.SetActive(isAvailable);
            m_headerLocked.gameObject.SetActive(!isAvailable);

            if (isAvailable)
            {
                m_unlockedTitleText.SetText(m_airport.MenuDescription);
                m_unlockedWeatherInfoIcon.sprite = m_atlas.GetSprite(m_airport.CurrentWeather.getMeteoIcon());
                // The N0 format drops decimals, so a temperature of 21.6 shows as 22°C.
                string temperatureString = StringExt.Format("{0:N0}°C", m_airport.CurrentWeather.Temperature);
                m_unlockedWeatherInfoText.SetText(temperatureString);
                // Route reward info is hidden while the flight list shows only grinds.
                m_unlockedRoutesRewardContainer.SetActive(!RW_Main.FlightlistOnlyShowGrinds);
                m_unlockedRoutesReward.SetText(
                    StringExt.Format(Localization.Get("flightlist_rrevenue_airportinfo"),
                                  m_airportDataInfo.unlockedRoutesCount, 
                                  AppUtils.FormatPrettyCurrencies(m_airportDataInfo.routesRevenue)));
                m_unlockedTimeText.SetText(RW_Main.TimeUtc.UtcToTimeZoneString(m_airport.Longitude));
                m_unlocked3dViewButton.SetLabelKey("flightlist_view3d");

                // CONTRACTS SECTION
                m_contract = RW_Main.FlightlistAirplane.GetContractInProgress();
                // The contract comes from the airplane, not the airport. Completion is checked
                // before expiry, so a contract that is both completed and expired gets the collect
                // view.
                if (RW_Main.FlightlistOnlyShowGrinds == false && m_contract != null)
                {
                    if (m_contract.IsCompleted())
                    {
                        m_contractCompleted.RefreshCompleted(m_contract, HandleContractCollect, HandleCollectWithBonus);
                    }
                    else if(m_contract.IsExpired)
                    {
                        m_contractExpired.RefreshExpired(m_contract, HandleContractRemove);
                    }
                    else
                    {
                        m_contractInProgress.RefreshInProgress(m_contract, ContractTimerElapsed, HandleContractRemove);
                    }

                }
                // END OF CONTRACTS SECTION
            }

            else
            {
                m_lockedTitleText.SetText(m_airport.MenuDescription);
                m_weatherBackground.sprite = m_atlas.GetSprite(m_airport.CurrentWeather.GetWeatherBGTexture());
                m_lockedWeatherInfoIcon.sprite = m_atlas.GetSprite(m_airport.CurrentWeather.getMeteoIcon());

                string weatherText = StringExt.Format("{0}\n{1:N0}°C",
                                                   m_airport.CurrentWeather.GetWeatherDescription(),
                                                   m_airport.CurrentWeather.Temperature);
                m_lockedWeatherInfoText.SetText(weatherText);

                string localInfoText = StringExt.Format("{0} {1}\n\n{2}\n{3}",
                    Localization.Get("airportinfo_localtime"),
                    RW_Main.TimeUtc.UtcToTimeZoneString(m_airport.Longitude),
                    StringExt.Format(Localization.Get("airportinfo_altitude"), m_airport.AirportDetail.Elevation),
                    m_airport.Country.ToUpper());

                m_lockedLocalInfoText.SetText(localInfoText);
                m_lockedWindInfoIcon.sprite = m_atlas.GetSprite(m_airport.CurrentWeather.GetWindIcon());
                // Rotates the wind icon about the Z axis by the wind direction in degrees.
                m_lockedWindInfoIcon.transform.localRotation = Quaternion.Euler(Vector3.forward * m_airport.CurrentWeather.WindDirection);

                // Rounding happens before the zero test. A wind of 0.4 becomes 0 and the direction
                // suffix is left off, while 3.6 becomes 4 and, with a direction of 270, gets " /
                // 270°".
                int propageWindStrengthOriginalValue = Mathf.RoundToInt(m_airport.CurrentWeather.Wind);
                string windPropageStrengthDescription = StringExt.Format(Localization.instance.GetText("meteo_wind"), propageWindStrengthOriginalValue);
                if (propageWindStrengthOriginalValue > 0)
                {
                    windPropageStrengthDescription += StringExt.Format(" / {0:N0}°", m_airport.CurrentWeather.WindDirection);
                }
                m_lockedWindInfoText.SetText(windPropageStrengthDescription);

                m_locked3dViewButton.SetLabelKey("flightlist_view3d");
            }

            // The 3D button is disabled during the tutorial, and HandleView3DClick checks the same
            // flag again at click time.
            bool isTutorialPlaying = ApplicationContext.current.serverPlayFab.isTutorial;
            m_unlocked3dViewButton.SetInteractable(isTutorialPlaying == false);

            // Defaults for states that match no case, which are the open states: an empty label,
            // white color and no click handler.
            string actionLabel = string.Empty;
            Color actionButtonColor = Color.white;
            UnityAction onActionButtonPressed = null;

            switch (m_airportDataInfo.airportState)
            {
                case AirportForAircraftData.AirportState.NOT_AVAILABLE:
                    // The label carries the number of routes the player data still counts as
                    // remaining before this airport unlocks.
                    actionLabel = StringExt.Format(Localization.instance.GetText("flightlist_airport_unlockinfo")
                                                               , ApplicationContext.current.serverPlayFab.playerData.GetRemainingRoutesCountFor(m_airport.Ident));
                    actionButtonColor = StaticConf.ConstColor.AirportsNotAvailable;
                    onActionButtonPressed = HandleNotAvailableClicked;
                    m_actionButton.name = ACTION_NAME_NOT_AVAILABLE;
                    break;

                case AirportForAircraftData.AirportState.LICENSE_REQUIRED:
                    string licenseName = m_airportDataInfo.reqLicense.LicenseName;
                    actionLabel = StringExt.Format(Localization.instance.GetText("flightlist_license_required"), licenseName);
                    actionButtonColor = StaticConf.ConstColor.FlightActivityObtainLicense;
                    onActionButtonPressed = HandleLicenseRequiredClicked;
                    m_actionButton.name = ACTION_NAME_REQ_LIC;
                    break;

                case AirportForAircraftData.AirportState.LEVEL_REQUIRED:
                    actionLabel = StringExt.Format(Localization.instance.GetText("hangar_level_required"), m_airportDataInfo.reqLevel);
                    actionButtonColor = StaticConf.ConstColor.FlightActivityObtainLicense;
                    onActionButtonPressed = HandleLevelRequiredClicked;
                    m_actionButton.name = ACTION_NAME_REQ_LVL;
                    break;

                case AirportForAircraftData.AirportState.PURCHASABLE:
                    actionLabel = StringExt.Format(Localization.instance.GetText("flightlist_unlock"), m_airportDataInfo.airportInfo.Cost);
                    actionButtonColor = StaticConf.ConstColor.FlightActivityFlightNow;
                    onActionButtonPressed = HandlePurchaseClicked;
                    m_actionButton.name = ACTION_NAME_PURCHASE;
                    break;

                default:
                    break;
            }

            m_actionButton.SetLabelString(actionLabel);
            m_actionButton.Init(onActionButtonPressed);
            m_actionButtonColor.color = actionButtonColor;

            // Removing before adding keeps at most one subscription, so several Refresh or Hide
            // calls before a render still produce a single height report.
            Canvas.willRenderCanvases -= HandleHeaderHeightChanged;
            Canvas.willRenderCanvases += HandleHeaderHeightChanged;
        }
        else
        {
            Hide();
        }
    }

    void ContractTimerElapsed()
    {
        // Given to the in-progress contract view; when its timer runs out, the expiry callback
        // from Init is raised.
        ContractExpired.InvokeSafe();
    }
    /// <summary>
    /// Clears m_airport so a later Refresh also lands here, hides both headers and still schedules
    /// a height report so listeners get the height after hiding.
    /// </summary>
    public void Hide()
    {
        m_airport = null;

        m_headerUnlocked.SetActive(false);
        m_headerLocked.gameObject.SetActive(false);

        Canvas.willRenderCanvases -= HandleHeaderHeightChanged;
        Canvas.willRenderCanvases += HandleHeaderHeightChanged;
    }

    void HandleHeaderHeightChanged()
    {
        // Unsubscribing first makes this one-shot: it runs on the next willRenderCanvases after a
        // Refresh or Hide and not again until another one schedules it.
        Canvas.willRenderCanvases -= HandleHeaderHeightChanged;
        OnHeaderHeightChanged.InvokeSafe(m_rectTransform.rect.height);
    }


    /// <summary>
    /// Drops a pending height report, clears all height listeners and disposes the in-progress
    /// contract view that Refresh gave ContractTimerElapsed.
    /// </summary>
    public void Dispose()
    {
        m_contractInProgress.Dispose();
        Canvas.willRenderCanvases -= HandleHeaderHeightChanged;
        OnHeaderHeightChanged = null;

    }
    #region ContractsSection

    void HandleContractCollect()
    {
         CollectClick.InvokeSafe(m_contract);   
    }

    void HandleCollectWithBonus()
    {
        IncreaseRewardClick.InvokeSafe(m_contract);
    }

    void HandleContractRemove()
    {
        RemoveContractClick.InvokeSafe(m_contract);
    }
    #endregion

    #region Callbacks
    void HandleView3DClick()
    {
        // Rechecks the tutorial flag at click time, in case it changed after the button was last
        // refreshed.
        if (ApplicationContext.current.serverPlayFab.isTutorial == false)
        {
            View3DClick.InvokeSafe();
        }
    }

    void HandleNotAvailableClicked()
    {
        NotAvailableClicked.InvokeSafe();
    }

    void HandleLicenseRequiredClicked()
    {
        // The license handler receives the airplane's ID rather than the airport's ident.
        LicenseRequiredClicked.InvokeSafe(RW_Main.FlightlistAirplane.AirplaneID);
    }

    void HandleLevelRequiredClicked()
    {
        LevelRequiredClicked.InvokeSafe();
    }

    void HandlePurchaseClicked()
    {
        // Passes the ident of the airport last shown.
        PurchaseClicked.InvokeSafe(m_airport.Ident);
    }
    #endregion
}
