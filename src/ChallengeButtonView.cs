/*
 * Drives the world map's challenge button from the player's tournament subscription. Refresh shows
 * the button only when a valid subscription exists, and then sets the challenge rank, a state
 * label and a countdown. The countdown is attached to whichever timer matches the state. Init
 * binds the click callback and the title key, and OnDestroy detaches the timer handlers.
 */
using UnityEngine;
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

using PlayFab.ClientModels;
using UnityEngine.Events;
using System.Linq;
using UnityEngine.U2D;

public class ChallengeButtonView : MonoBehaviour {

    [SerializeField] UIBaseButton m_button;

    [SerializeField] RankView m_rankView;

    [SerializeField] TextLocalized m_titleText;
    [SerializeField] TextLocalized m_stateText;
    [SerializeField] TextLocalized m_timerText;

    [SerializeField] SpriteAtlas m_atlas;

    private Action Clicked;
	// Use this for initialization

	public void Init(Action onViewClicked)
    {
       
        Clicked = onViewClicked;
        m_button.Init(OnClick);
        m_titleText.SetKey("worlmap_challengebutton_title");

    }

    void OnTimerUpdate(int time)
    {
        // Unity's overloaded null check is true for a destroyed component, so ticks arriving after
        // destruction skip the text write.
        if (this != null)
        {
            m_timerText.text = AppUtils.FormatPrettyTime(time);
        }
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    void Show()
    {
        gameObject.SetActive(true);
    }

    public void Refresh()
    {
        var datasets = ApplicationContext.current.serverPlayFab.datasets;
        var playerData = ApplicationContext.current.serverPlayFab.playerData;
        UserTournamentSubscriptionData subData = playerData.userTournamentSubscriptionData;
        
        if(subData != null && subData.isValid)
        {

            // The challenge is found by matching each dataset entry's TournamentID against the
            // subscription's ChallengeID.
            ChallengeData challengeData = datasets.challengeData.Find( c => c.TournamentID == subData.ChallengeID);
            int rank = challengeData.Rank;
            m_rankView.Init(m_atlas, rank);

            // Both timers are detached before the switch, so repeated Refresh calls never stack
            // handlers and only the timer for the current state updates the text.
            subData.durationTimer.OnTimerUpdate -= OnTimerUpdate;
            subData.waitResultsTimer.OnTimerUpdate -= OnTimerUpdate;

            switch (subData.state)
            {
                case UserTournamentSubscriptionData.State.STARTABLE:
                    m_stateText.SetKey("worlmap_challengebutton_start");
                    subData.durationTimer.OnTimerUpdate += OnTimerUpdate;
                    m_timerText.text = AppUtils.FormatPrettyTime(subData.durationTimer.currentTiming);

                    break;
                case UserTournamentSubscriptionData.State.STARTED:

                    PlayerLeaderboardEntry entry = playerData.lastPlayerChallengeLeaderboard.Leaderboard.Find(e => e.PlayFabId == ApplicationContext.current.serverPlayFab.getUserPlayFabId());
                    ChallengeConfigData configData = playerData.GetCurrentChallengeConfigData();

                    // Zero tries shows the start label even after the challenge has begun. A
                    // leaderboard entry with a stat above the config minimum shows the player's
                    // place; otherwise the label asks for a retry.
                    if (subData.NumberOfTries == 0)
                    {
                        m_stateText.SetKey("worlmap_challengebutton_start");
                    }
                    else if (entry != null && entry.StatValue > configData.Min)
                    {
                        // Position + 1 turns the entry's zero-based position into a rank, so
                        // position 0 is shown as 1.
                        m_stateText.SetText(StringExt.Format(Localization.Get("position_in_list_format"),entry.Position + 1));
                    }
                    else
                    {
                        m_stateText.SetKey("worlmap_challengebutton_retry");
                    }
                    subData.durationTimer.OnTimerUpdate += OnTimerUpdate;
                    m_timerText.text = AppUtils.FormatPrettyTime(subData.durationTimer.currentTiming);
                    break;
                case UserTournamentSubscriptionData.State.WAITING_RESULTS:
                    m_stateText.SetKey("worlmap_challengebutton_waiting");
                    subData.waitResultsTimer.OnTimerUpdate += OnTimerUpdate;
                    m_timerText.text = AppUtils.FormatPrettyTime(subData.waitResultsTimer.currentTiming);
                    break;
                case UserTournamentSubscriptionData.State.COLLECTABLE:
                    m_stateText.SetKey("worlmap_challengebutton_completed");
                    m_timerText.text = string.Empty;
                    break;
                case UserTournamentSubscriptionData.State.EXPIRED:
                    m_stateText.SetKey("worlmap_challengebutton_expired");
                    m_timerText.text = string.Empty;
                    break;
                case UserTournamentSubscriptionData.State.WAITING_LEADERBOARD:
                    m_stateText.SetKey("worlmap_challengebutton_waiting");
                    m_timerText.text = string.Empty;
                    break;
                // An unlisted state keeps whatever label and timer text were there before.
                default:break;

            }
            Show();
        }
        else
        {
            Hide();
        }
    }


    void OnClick()
    {
        Clicked.InvokeSafe();
    }

    public void SetInteractable(bool interactable)
    {
        m_button.SetInteractable(interactable);
    }

    private void OnDestroy()
    {
        // Player data is read only when the server object is initialized; otherwise the lookup is
        // skipped.
        if(ApplicationContext.current.isServerPlayfabInitialized)
        {
            UserTournamentSubscriptionData subData = ApplicationContext.current.serverPlayFab.playerData.userTournamentSubscriptionData;
            if(subData != null)
            {
                subData.durationTimer.OnTimerUpdate -= OnTimerUpdate;
                subData.waitResultsTimer.OnTimerUpdate -= OnTimerUpdate;
            }
        }
    }
}
