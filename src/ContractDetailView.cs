/*
 * Shows one contract offer as an expandable scroller cell: route cities, activity count, duration,
 * route reward, cost, a soft or premium reward and a pooled list of activity rows. SetCallbacks
 * binds the accept, skip and collapse actions. SetData fills the cell and recomputes the expanded
 * height from the activity count. Expand and Collapse start the animator, whose values drive the
 * layout element's minimum height between the collapsed and expanded heights.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.Events;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;

public class ContractDetailView : EnhancedScrollerCellView
{
    /// <summary>
    /// Names the accept button's GameObject after the contract ID; an ID of 12 gives
    /// ContractDetailView_12.
    /// </summary>
    const string BTN_NAME_FORMAT = "ContractDetailView_{0}";
    [SerializeField]
    RectTransform m_container;

    [SerializeField]
    FloatAnimator m_collapseAnimator;

    [SerializeField]
    Image m_background;
    [SerializeField]
    Image m_airplaneImage;


    [SerializeField]
    UIBaseButton m_acceptButton;
    [SerializeField]
    UIBaseButton m_skipButton;
    [SerializeField]
    UIBaseButton m_collapse;

    [SerializeField]
    TextLocalized m_contractRouteText;
    [SerializeField]
    TextLocalized m_contractRouteCities;
    [SerializeField]
    TextLocalized m_contractActivitiesNumber;
    [SerializeField]
    TextLocalized m_contractDuration;
    [SerializeField]
    TextLocalized m_contractRouteReward;
    [SerializeField]
    TextLocalized m_contractRouteRewardTime;
    [SerializeField]
    TextLocalized m_contractCost;

    [SerializeField]
    Image m_contractRewardBg;
    [SerializeField]
    TextLocalized m_contractReward;
    [SerializeField]
    GameObject m_rewardSoft;
    [SerializeField]
    GameObject m_rewardPremium;

    [SerializeField]
    VerticalLayoutGroup m_activitiesInfoItemContainer;
    [SerializeField]
    GameObject m_activityinfoItemPrefab;

    [SerializeField]
    float m_collapsedCellHeight = 156;
    [SerializeField]
    float m_expandedCellHeight = 156;
    /// <summary>
    /// Records the target height of the last Expand or Collapse, not the height partway through the
    /// animation.
    /// </summary>
    [SerializeField]
    float m_currentCellHeight = 156;

    RW_Contract m_contract;

    SpriteAtlas m_menuAtlas;


    List<ContractActivityItem> m_activityInfoItems = new List<ContractActivityItem>();

    Action<RW_Contract> ActivateContract;
    Action<RW_Contract> SkipContract;

    public override float collapsedCellHeight
    {
        get
        {
            return m_collapsedCellHeight;
        }
    }

    public override float expandedCellHeight
    {
        get
        {
            return m_expandedCellHeight;
        }
    }

    /// <summary>
    /// The height is cellDefaultHeight plus the size of a list with that many rows.
    /// </summary>
    public override float GetCurrentCellHeight(int activitiesCount)
    {
        return cellDefaultHeight + GetActivitiesSize(activitiesCount);
    }
    private void Awake()
    {
        m_contractRouteRewardTime.SetKey("route_reward_time");
    }

    /// <summary>
    /// The collapse handler is optional and may be null.
    /// </summary>
    public void SetCallbacks(Action<RW_Contract> onActivateContract, Action<RW_Contract> onSkipContract, UnityAction onCollapseClick = null)
    {
        m_collapse.Init(onCollapseClick);

        ActivateContract = onActivateContract;
        SkipContract = onSkipContract;
    }

    public void SetData(SpriteAtlas menuAtlas, RW_Contract contract)
    {
        m_menuAtlas = menuAtlas;

        m_contract = contract;
       
        m_airplaneImage.sprite = m_menuAtlas.GetSprite(StaticConf.IconName.GetImageName(m_contract.AirplaneID));
        m_acceptButton.name = StringExt.Format(BTN_NAME_FORMAT, m_contract.ContractID);

        m_background.color = Color.white;

        // Removing before adding keeps one subscription when the cell is reused for another
        // contract.
        m_collapseAnimator.ValueChanged -= UpdateCellHeight;
        m_collapseAnimator.ValueChanged += UpdateCellHeight;
        SetButtonInteractable(true);

        m_background.color = Color.white;
        // INFORMATIONS SECTION
        
        m_contractRouteText.SetKey("flightlist_contract_route");
        RW_Airport hubAirport = RW_Main.GetAirport(m_contract.AirportHubID);
        // The destination city is taken from the first of the contract's other airports.
        RW_Airport destinationAirport = RW_Main.GetAirport(m_contract.AirportOthersID.First());
        

        m_contractRouteCities.SetText(StringExt.Format("{0} - {1}", hubAirport.City, destinationAirport.City));
        string contractActivitiesText = Localization.Get("flightlist_contract_activities");
        contractActivitiesText = StringExt.Format(contractActivitiesText, m_contract.Activities.Count);
        m_contractActivitiesNumber.SetText(contractActivitiesText);
        m_contractDuration.SetText(AppUtils.FormatPrettyTime(m_contract.Duration));
        m_contractRouteReward.SetText(StringExt.Format("{0}", AppUtils.FormatPrettyCurrencies(m_contract.RouteReward)));
        m_contractCost.SetText(StringExt.Format("-{0}", AppUtils.FormatPrettyCurrencies(m_contract.Cost)));

        string rewardText = string.Empty;

        
        

        // The soft reward takes precedence. If both rewards are positive, the text and colors are
        // soft while both icons are active. If both are zero, the text is empty and both icons are
        // hidden.
        if (m_contract.Reward > 0)
        {
            rewardText = StringExt.Format("+{0}", AppUtils.FormatPrettyCurrencies(m_contract.Reward));
            m_contractReward.textComponent.color = StaticConf.ConstColor.ContractSoftReward;
            m_contractRewardBg.color = StaticConf.ConstColor.ContractSoftRewardBg;
        }
        else if (m_contract.RewardVCP > 0)
        {
            rewardText = StringExt.Format("+{0}", AppUtils.FormatPrettyCurrencies(m_contract.RewardVCP));
            m_contractReward.textComponent.color = StaticConf.ConstColor.ContractPremiumReward;
            m_contractRewardBg.color = StaticConf.ConstColor.ContractPremiumRewardBg;
        }

        m_rewardSoft.SetActive(m_contract.Reward > 0 );
        m_rewardPremium.SetActive(m_contract.RewardVCP > 0);
        m_contractReward.SetText(rewardText);

        // Create activity info items and pool them
        int i = 0;
        // Rows are pooled in three passes: reuse existing rows, instantiate the shortfall, then
        // hide the rest. With 5 pooled rows and 3 activities, 3 are reused and 2 hidden; with 2
        // pooled rows and 4 activities, 2 are reused and 2 created. Displayed numbers start at 1.
        for (; i < m_contract.Activities.Count && i < m_activityInfoItems.Count; i++)
        {
            m_activityInfoItems[i].gameObject.SetActive(true);
            m_activityInfoItems[i].Init(i + 1, m_contract.Activities[i]);
         
        }

        for (; i < m_contract.Activities.Count; i++)
        {
            GameObject newActivityInfoItem = Instantiate(m_activityinfoItemPrefab, m_activitiesInfoItemContainer.transform);

            ContractActivityItem activityItem = newActivityInfoItem.GetComponent<ContractActivityItem>();
            m_activityInfoItems.Add(activityItem);
            m_activityInfoItems[i].gameObject.SetActive(true);
            m_activityInfoItems[i].Init(i + 1, m_contract.Activities[i]);
        }

        for (; i < m_activityInfoItems.Count; i++)
        {
            m_activityInfoItems[i].gameObject.SetActive(false);
        }
        // adjust cell height to display correct amount of activites
        m_expandedCellHeight = GetCurrentCellHeight(m_contract.Activities.Count);

        // BUTTONS INITIALIZATION
        //// Accept and skip buttons
        m_acceptButton.SetLabelKey("flightlist_activate_contract");
        m_acceptButton.Init(HandleActivateContractClick);

        

        AirplaneData planeData = ApplicationContext.current.serverPlayFab.datasets.GetAirplane(contract.AirplaneID);

        // The skip button appears only when the airplane data exists and reports completed.
        // Otherwise it is hidden and its handler cleared, so a reused cell keeps no handler from
        // an earlier contract.
        bool isPlayerPlaneCompleted = planeData != null && planeData.IsCompleted();

        if (isPlayerPlaneCompleted)
        {
            m_skipButton.gameObject.SetActive(true);
            string skipCostString = StringExt.Format("{0} {1}", Localization.Get("flightlist_contract_now"), AppUtils.FormatPrettyCurrencies(m_contract.GetSkipCost()));
            m_skipButton.SetLabelString(skipCostString);
            m_skipButton.Init(HandleSkipContractClick);
        }
        else
        {
            m_skipButton.gameObject.SetActive(false);
            m_skipButton.Init(null);
        }
    }

    void HandleActivateContractClick()
    {
        ActivateContract.InvokeSafe(m_contract);
    }

    void HandleSkipContractClick()
    {
        SkipContract.InvokeSafe(m_contract);
    }
    float GetActivitiesSize(int activitiesNumber)
    {
        // The size is rows times item height, plus spacing between rows, plus top and bottom
        // padding. An item height of 40, spacing of 10, padding of 8 and 8 and 3 rows give 120 +
        // 20 + 16 = 156.
        return (m_activityinfoItemPrefab.transform as RectTransform).rect.height * activitiesNumber +
                                                                                 (m_activitiesInfoItemContainer.spacing) * (activitiesNumber - 1) +
                                                                                 m_activitiesInfoItemContainer.padding.top +
                                                                                 m_activitiesInfoItemContainer.padding.bottom;
    }

    void UpdateCellHeight(float normalizedValue)
    {
        // Maps the animator value onto the height range: a collapsed height of 156, an expanded
        // height of 300 and a value of 0.5 give a minimum height of 228.
        layoutElement.minHeight = Mathf.Lerp(collapsedCellHeight, expandedCellHeight, normalizedValue);
    }
    #region Public Methods
    public void SetButtonInteractable(bool interactable)
    {
        m_acceptButton.SetInteractable(interactable);
    }
    #endregion
    public override void Expand(Action onExpandCompleted = null)
    {
        // The height is pinned at the collapsed value before the animator starts, so expansion
        // begins from the collapsed size.
        UpdateCellHeight(0f);
        m_collapseAnimator.StartAnimation();
        m_currentCellHeight = expandedCellHeight;
        // The completion callback is added to the animator's end-of-animation event.
        m_collapseAnimator.AnimationEndedOneShotEvent += onExpandCompleted;
    }
    public override void Collapse(Action onCollapseCompleted = null)
    {
        // Mirrors Expand: the height starts at the expanded value, and the animator is started
        // with its flag set to true.
        UpdateCellHeight(1f);
        m_collapseAnimator.StartAnimation(true);
        m_currentCellHeight = collapsedCellHeight;
        m_collapseAnimator.AnimationEndedOneShotEvent += onCollapseCompleted;
    }

}
