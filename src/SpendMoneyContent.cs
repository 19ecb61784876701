/*
 * A confirmation popup for spending premium currency that either spends it, sends the player to
 * the shop, or explains which resources are missing. Callers enter through a public CheckStatus
 * overload, which works out whether premium is short and passes that to the private CheckStatus.
 * That method stores the close and spend callbacks, rebinds the spend button and fills the texts.
 * It then shows the popup when the status info reports a problem, opens the shop when premium is
 * short, or spends at once. The close callback is cleared before it runs, so it fires at most once
 * per setup.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CJM;
using PlayFab.ClientModels;

public class SpendMoneyContent : UIContent
{
    #region fields
    /// <summary>
    /// Both callbacks are overwritten on every CheckStatus call.
    /// </summary>
    private Action m_closeCallback;
    private Action m_spendCallback;
    #endregion

    #region exposed to editor
    [SerializeField]
    private TextLocalized m_title;
    [SerializeField]
    private TextLocalized m_descriptionBefore;
    [SerializeField]
    private TextLocalized m_descriptionAfter;
    [SerializeField]
    private Text m_softNeeded;
    [SerializeField]
    private Text m_flightPointsNeeded;
    [SerializeField]
    private UIBaseButton m_spendButton;
    [SerializeField]
    private UIBaseButton[] m_exitButtons;
    #endregion

    #region overriden from UIContent

    /// <summary>
    /// Binds every exit button to OnClose. The spend button's handler set here is replaced on each
    /// CheckStatus call.
    /// </summary>
    public override void ContentDidLoad()
    {
        for(int i = 0; i < m_exitButtons.Length; ++i)
        {
            m_exitButtons[i].Init(OnClose);
        }

        m_spendButton.Init(SpendMoney);
    }

    protected override void ContentWillAppear() 
    {
        base.ContentWillAppear();

        // Becoming the first sibling makes this content draw beneath its siblings under the same
        // parent.
        transform.SetAsFirstSibling();
        RAnalytics.DesignEvents("MONEYCONVERSION", "View", GAEvents.PlayerLevel);
        RAnalytics.DesignEvents("MONEYCONVERSION", "ViewFrom", GAEvents.GetCurrentMainView(), GAEvents.PlayerLevel);
    }
   
    #endregion

    /// <summary>
    /// A positive CheckPremiumCurrency result counts as a premium shortfall. With no status info
    /// this overload never shows the popup itself: it either opens the shop or spends directly.
    /// </summary>
    public void CheckStatus(int premiumCost, Action closeCallback, Action spendCallback)
    {
        bool notEnoughtPremium = PurchasingUtils.CheckPremiumCurrency(premiumCost) > 0;
        CheckStatus(premiumCost, null, notEnoughtPremium, closeCallback, spendCallback);
    }

    public void CheckStatus(int premiumCost, PurchasingUtils.StatusInfo statusInfo, Action closeCallback, Action spendCallback)
    {
        bool notEnoughtPremium = PurchasingUtils.CheckPremiumCurrency(premiumCost) > 0;
        CheckStatus(premiumCost, statusInfo, notEnoughtPremium, closeCallback, spendCallback);
    }

    private void CheckStatus(int premiumCost, PurchasingUtils.StatusInfo statusInfo, bool notEnoughtPremium, Action closeCallback, Action spendCallback)
    {
        // A null status info and an OK status both mean that only premium currency is in question.
        bool lackStatus = statusInfo != null && statusInfo.status != PurchasingUtils.Status.OK;
        bool enabledSoftNeeded = false;
        bool enabledFlightPointsNeeded = false;

        m_closeCallback = closeCallback;
        m_spendCallback = spendCallback;

        // When the popup is shown for a missing resource and premium is also short, the spend
        // button leads to the shop instead of spending.
        if (notEnoughtPremium)
        {
            m_spendButton.Init(OpenShop);
        }
        else
        {
            m_spendButton.Init(SpendMoney);
        }

        string title = Localization.instance.GetText("spend_money_title");
        string descriptionBefore = string.Empty;
        string descriptionAfter = string.Empty;

        // Both resource labels are always filled from statusInfo but are shown only when buying
        // that resource costs premium. For example, premiumForBuySoftCurrencyNeeded of 0 hides the
        // soft label even when softCurrencyNeeded is above zero.
        if (lackStatus)
        {
            enabledSoftNeeded = statusInfo.premiumForBuySoftCurrencyNeeded > 0;
            m_softNeeded.text = AppUtils.FormatPrettyCurrencies(statusInfo.softCurrencyNeeded);

            enabledFlightPointsNeeded = statusInfo.premiumForBuyPilotPointsNeeded > 0;
            m_flightPointsNeeded.text = AppUtils.FormatPrettyCurrencies(statusInfo.pilotPointsNeeded);

            // Both resource-shortage statuses use the same texts, and statuses not listed here
            // leave both descriptions empty.
            switch (statusInfo.status)
            {
                case PurchasingUtils.Status.NEED_SOFT_CURRENCY:
                    descriptionBefore = Localization.instance.GetText("spend_money_desc_noresources_before");
                    descriptionAfter = Localization.instance.GetText("spend_money_desc_noresources_after");
                    break;
                case PurchasingUtils.Status.NEED_PILOT_POINTS:
                    descriptionBefore = Localization.instance.GetText("spend_money_desc_noresources_before");
                    descriptionAfter = Localization.instance.GetText("spend_money_desc_noresources_after");
                    break;
                case PurchasingUtils.Status.LICENSE_IN_PROGRESS:
                    // The text names the license in progress and its airplane, and uses the
                    // noresources variant when soft currency still has to be bought with premium.
                    LicenseData license = appContext.serverPlayFab.playerData.GetInProgressLicense();
                    if (statusInfo.premiumForBuySoftCurrencyNeeded > 0)
                    {
                        descriptionBefore = Localization.Get("spend_money_desc_license_in_progress_noresources_before").Format(
                            license.LicenseName, 
                            appContext.serverPlayFab.datasets.GetAirplane(license.AirplaneID).AirplaneName
                        );
                        descriptionAfter = Localization.Get("spend_money_desc_license_in_progress_noresources_after");
                    }
                    else
                    {
                        descriptionBefore = Localization.Get("spend_money_desc_license_in_progress_before").Format(
                            license.LicenseName, 
                            appContext.serverPlayFab.datasets.GetAirplane(license.AirplaneID).AirplaneName
                        );                        
                        descriptionAfter = Localization.Get("spend_money_desc_license_in_progress_after");
                    }
                    break;
                default:
                    break;
            }
        }

        m_softNeeded.gameObject.SetActive(enabledSoftNeeded);
        m_flightPointsNeeded.gameObject.SetActive(enabledFlightPointsNeeded);

        m_title.SetText(title);
        m_descriptionBefore.SetText(descriptionBefore);
        m_descriptionAfter.SetText(descriptionAfter);

        // A cost of zero or less hides the spend button, although its label is still set.
        m_spendButton.gameObject.SetActive(premiumCost > 0);
        m_spendButton.SetLabelString(AppUtils.FormatPrettyCurrencies(premiumCost));

        // A status problem shows the popup even when premium is also short. Otherwise a shortfall
        // opens the shop, or else the spend runs immediately without the popup ever appearing.
        if (lackStatus)
        {
            Show();
        }
        else if (notEnoughtPremium)
        {
            OpenShop();
        }
        else
        {
            SpendMoney();
        }
    }

    /// <summary>
    /// Hides this popup, then loads the current page's money content and shows it only once its
    /// premium products are ready. A failure goes to OnShopError.
    /// </summary>
    private void OpenShop()
    {
        Hide();

        MoneyContent moneyContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<MoneyContent>("MoneyContent", appContext);

        moneyContent.InitWithPremiumProducts(() =>
        {
            moneyContent.Show();
        }, OnShopError
        );
    }

    /// <summary>
    /// Shows an error popup with retry wording and no callbacks.
    /// </summary>
    private void OnShopError()
    {
        uiManager.ShowPopupContentKey(
            UIPopupContent.Layout.ERROR,
            "popup_init_failed_title",
            "popup_init_failed_store",
            "popup_init_failed_retry",
            null,
            null, // Callback
            null, // Callback
            true,
            true
        );
    }

    /// <summary>
    /// Hides before invoking the spend callback, both from the button and from the direct path in
    /// CheckStatus.
    /// </summary>
    private void SpendMoney()
    {
        Hide();
        m_spendCallback.InvokeSafe();
    }

    /// <summary>
    /// Analytics record the cancel and the main view it came from before the popup hides.
    /// </summary>
    private void OnClose()
    {
        RAnalytics.DesignEvents("MONEYCONVERSION", "Cancel", GAEvents.PlayerLevel);
        RAnalytics.DesignEvents("MONEYCONVERSION", "CancelFrom", GAEvents.GetCurrentMainView(), GAEvents.PlayerLevel);

        Hide();

        RConsole.Log("SpendMoneyContent: CloseCallback", DebugTags.DEBUG_UI);
        // Copying and clearing the field before the call means a nested OnClose during the
        // callback finds it null and does not run it again.
        if(m_closeCallback != null)
        {
            var action = m_closeCallback;
            m_closeCallback = null;
            action();
        }
    }   

    /// <summary>
    /// Back navigation follows the close path, including analytics and the close callback.
    /// </summary>
    public override bool ContentBackNavigation()
    {
        OnClose();
        return true;
    }
}
