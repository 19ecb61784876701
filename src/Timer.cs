using System;
using System.Collections;
using CJM;
using UnityEngine;

// IMPORTANT:
// On iOS, Long running tasks (as coroutines) might be stopped when app enters background
// http://answers.unity3d.com/questions/474731/some-of-my-coroutines-stop-at-runtime-when-my-ios.html
// I can't find a working solution to this.
// Also, yield WaitForSeconds should be working fine when the app is in background (it is) but as soon as we push the app back to foreground, them the timer will be correct.
// (Already fixed as we use RealTime for waiting)
// Please be aware of this issue when using coroutines/timers.
public class Timer {
    private const int SECOND = 1;
    private const int MINUTE = 60;
    private const int HOUR = 3600;
    private const int DAY = 86400;

    public enum TimingPolicy {
        TWO_GREATER,	//wait for two greatest units and final seconds count
        ALL				//default. wait every second until timing ends
    }

    private int m_currentTiming = 0;


    // Because we don't want to block the main thread.
    private TimingPolicy m_timingPolicy;
    private CoroutineJobRunner m_coroutineRunner = null;
    private IEnumerator m_inProgressCoroutine = null;
    // Saves last coroutine we started to stop it when timing is reset;

    // We need this to accommodate for states where time is scaled down on units ticks in server config
    public Func<float, IEnumerator> GetWaitForTimeFunc;

    public Timer() : this(TimingPolicy.TWO_GREATER) {}

    /// <summary>
    /// Tutorial players wait in scaled game time (WaitForSeconds, affected by Time.timeScale) and
    /// others wait in real time. The choice is made again when the server reports initialization.
    /// </summary>
    public Timer(TimingPolicy timing) {
        bool isTutorialPlayer = ApplicationContext.current != null &&
            ApplicationContext.current.serverPlayFab != null
            && ApplicationContext.current.serverPlayFab.isTutorial;

        SetScaled(isTutorialPlayer);
        // This static subscription keeps the timer reachable until StopTimer or ClearEvents
        // removes it.
        ServerPlayFab.InitializationSuccess += HandleServerPlayfabSucess;
        m_timingPolicy = timing;
    }

    public int currentTiming {
        get { return m_currentTiming; }
    }

    public event Action<int> OnTimerUpdate;
    public event Action OnTimerEndOneShot;
    public event Action OnTimerEnd;

    public bool isRunning {
        get; private set;
    }

    private void HandleServerPlayfabSucess () {
        if (ApplicationContext.current.isServerPlayfabInitialized) {
            SetScaled(ApplicationContext.current.serverPlayFab.isTutorial);
        }
    }

    private void SetScaled(bool scaled) {
        if (scaled) {
            GetWaitForTimeFunc = GetWaitScaled;
        } else {
            GetWaitForTimeFunc = GetWaitUnscaled;
        }
    }

    private IEnumerator GetWaitUnscaled(float time) {
        yield return new WaitForSecondsRealtime(time);
    }

    private IEnumerator GetWaitScaled(float time) {
        yield return new WaitForSeconds(time);
    }

    // Call this with the ServerConstructionItem Idle Payout or the Construction Remaining Time value to start the timer on game load.
    public void StartTimer(int seconds) {
        if (m_coroutineRunner == null) {
            m_coroutineRunner = CoroutineJobManager.Instance.GetDefaultPersistentRunner();
        }

        // Stopping the old coroutine keeps two countdowns from decrementing the same value.
        if (isRunning && m_inProgressCoroutine != null) {
            m_coroutineRunner.StopCoroutine(m_inProgressCoroutine);
        }

        m_currentTiming = seconds; // On start so that we don't trigger a timer update event and wait for the update process to start

        switch (m_timingPolicy) {
        case TimingPolicy.TWO_GREATER:
            m_inProgressCoroutine = UpdateTimingTwoGreater();
            break;
        case TimingPolicy.ALL:
            m_inProgressCoroutine = UpdateTimingAll();
            break;
        }

        m_coroutineRunner.StartCoroutine(m_inProgressCoroutine);
    }

    public void ClearEvents() {
        ServerPlayFab.InitializationSuccess -= HandleServerPlayfabSucess;
        OnTimerUpdate = null;
        OnTimerEndOneShot = null;
        OnTimerEnd = null;
    }

    /// <summary>
    /// With notifyStop false, listeners are cleared before the forced end, so none of them is
    /// called. Otherwise the end events fire.
    /// </summary>
    public void StopTimer(bool notifyStop = true) {
        ServerPlayFab.InitializationSuccess -= HandleServerPlayfabSucess;
        if (!notifyStop) {
            OnTimerUpdate = null;
            OnTimerEndOneShot = null;
            OnTimerEnd = null;
        }

        UpdateTime(0);
    }

    /// <summary>
    /// A value of zero or less ends the timer and fires the end events. A positive value only
    /// notifies, and a running countdown continues from it.
    /// </summary>
    public void UpdateTime(int seconds) {
        m_currentTiming = seconds;
        if (m_currentTiming <= 0) {
            HandleEndTime();
        } else {
            OnTimerUpdate.InvokeSafe(m_currentTiming);
        }
    }


    /// <summary>
    /// Waits shrink as time runs down. From 3630 it waits 30 to reach 3600, then 60, and below an
    /// hour it ticks every second. Above a day it steps by at most an hour, so 86430 waits 30 and
    /// then 3600.
    /// </summary>
    private IEnumerator UpdateTimingTwoGreater() {
        isRunning = true;
        int timeToWait = 0;
        // A start value of zero or less skips all updates and ends at once.
        while(m_currentTiming > 0) {
            OnTimerUpdate.InvokeSafe(m_currentTiming);

            if (m_currentTiming >= DAY) {
                //update day wise
                timeToWait = Mathf.Min(m_currentTiming % DAY, HOUR);
                if (timeToWait == 0) {
                    timeToWait = HOUR;
                }
                yield return GetWaitForTimeFunc(timeToWait);
                m_currentTiming -= timeToWait;
            } else if (m_currentTiming >= HOUR) {
                //update hour wise
                timeToWait = Mathf.Min(m_currentTiming % HOUR, MINUTE);
                if (timeToWait == 0) {
                    timeToWait = MINUTE;
                }
                yield return GetWaitForTimeFunc(timeToWait);
                m_currentTiming -= timeToWait;
            } else {
                yield return GetWaitForTimeFunc(SECOND);
                m_currentTiming--;
            }
        }
        HandleEndTime();
    }

    private IEnumerator UpdateTimingAll() {
        isRunning = true;
        while(m_currentTiming > 0) {
            OnTimerUpdate.InvokeSafe(m_currentTiming);
            yield return GetWaitForTimeFunc(1.0f);
            m_currentTiming--;
        }
        HandleEndTime();
    }

    private void HandleEndTime() {
        if (m_coroutineRunner != null && m_inProgressCoroutine != null) {
            m_coroutineRunner.StopCoroutine(m_inProgressCoroutine);
        }
        isRunning = false;
        // The one-shot handlers are detached before invoking, so a handler that subscribes again
        // is kept for the next end. One-shot listeners run before OnTimerEnd.
        Action OneShotTemp = OnTimerEndOneShot;
        OnTimerEndOneShot = null;
        OneShotTemp.InvokeSafe();
        OnTimerEnd.InvokeSafe();
    }
}
