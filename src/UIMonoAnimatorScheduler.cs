/*
 * Plays groups of animators one after another, starting every animator in a group together. A
 * group hands over to the next once each of its animators has raised its one-shot scheduling
 * event, or was null or inactive. Animators are not waited on to finish, so groups can overlap,
 * and looping ones are stopped at the handover. Reverse play reverses the group array in place and
 * starts each animator inverted. After the last group the end events fire and isRunning turns
 * false.
 */
using System;
using UnityEngine;

/// <summary>
/// Used to group and start all animations within the specified groups one after
/// another.
/// </summary>
public class UIMonoAnimatorScheduler : MonoBehaviour {
    [Serializable]
    public class UIMonoAnimatorGroup {
        public UIMonoAnimator[] animations;

        public UIMonoAnimatorGroup(params UIMonoAnimator[] i_animations) {
            animations = i_animations;
        }
    }

    public event Action<UIMonoAnimatorScheduler> OnAnimatorSchedulerEnded;
    public event Action OnAnimatorSchedulerEndedOneShotEvent;

    public bool isRunning {
        get;
        private set;
    }

    [SerializeField]
    private UIMonoAnimatorGroup[] m_animatorsGroups;

    #region Start callbacks
    private Action<UIMonoAnimatorGroup, int> m_animatorGroupCbk;
    #endregion

    /// <summary>
    /// Counts the members of the current group that have not yet reported; the group advances when
    /// this reaches zero.
    /// </summary>
    private int m_groupAnimationToEnd = 0;
    private int m_currentAnimGroupIdx = 0;
    private bool m_playingReverse = false;

    //--------------------------------------------------------------------//
    #region Unity callbacks
    private void Awake() {
        enabled = false;
    }
    #endregion
    //--------------------------------------------------------------------//

    public void SetAnimatorsGroups(params UIMonoAnimatorGroup[] animatorsGroups) {
        // Reset stops a running schedule and clears the end callbacks, so callers must register
        // end callbacks after calling this.
        Reset();
        m_animatorsGroups = animatorsGroups;
        m_playingReverse = false;
    }

    /// <summary>
    /// The callback will contain the current animator playing group and the
    /// current group index.
    /// </summary>
    public void SetOnAnimatorsGroupStartCallback(Action<UIMonoAnimatorGroup, int> groupsCallbacks) {
        m_animatorGroupCbk = groupsCallbacks;
    }

    public void StartAnimations() {
        StartAnimationsFrom(0);
    }

    public void StartAnimationsFrom(int startingIdx) {
        isRunning = true;
        if(m_playingReverse) {
            Array.Reverse(m_animatorsGroups);
            m_playingReverse = false;
        }

        m_currentAnimGroupIdx = startingIdx;
        InternalStartAnimationsGroup(m_animatorsGroups[startingIdx]);
    }

    public void StartAnimationsInReverse() {
        StartAnimationsInReverseFrom(0);
    }

    public void StartAnimationsInReverseFrom(int startingIdx) {
        isRunning = true;
        // The array stays in whichever order was last played, so startingIdx indexes that order.
        // With groups A, B and C, StartAnimationsInReverseFrom(0) starts C, and
        // StartAnimationsFrom(0) flips the array back and starts A.
        if(!m_playingReverse) {
            Array.Reverse(m_animatorsGroups);
            m_playingReverse = true;
        }

        m_currentAnimGroupIdx = startingIdx;
        InternalStartAnimationsGroup(m_animatorsGroups[startingIdx]);
    }

    public void StopAllAnimations(bool reset) {
        // Stops every animator in every group, not only the current one, which kills their timers
        // so no further group is started; the end events are not raised.
        for(int i = m_animatorsGroups.Length - 1; i >= 0; i--) {
            for(int j = m_animatorsGroups[i].animations.Length - 1; j >= 0; j--) {
                if(m_animatorsGroups[i].animations[j] != null) {
                    m_animatorsGroups[i].animations[j].StopAnimation(reset);
                }
            }
        }
        isRunning = false;
    }

    public void SkipAllAnimations() {
        // Runs once per remaining group; each skip raises scheduling events that can advance
        // m_currentAnimGroupIdx and start the next group within the same call.
        for(int i = m_currentAnimGroupIdx; i < m_animatorsGroups.Length; i++) {
            SkipCurrentAnimationGroup();
        }
    }

    public void SkipCurrentAnimationGroup() {
        int groupIdx = m_currentAnimGroupIdx;
        // Stops as soon as the group index moves, so no animator of a newly started group is
        // skipped here. An animator whose one-shot event was already used does not report again.
        for(int i = 0; m_currentAnimGroupIdx == groupIdx && m_currentAnimGroupIdx < m_animatorsGroups.Length
                        && i < m_animatorsGroups[m_currentAnimGroupIdx].animations.Length; ++i) {
            UIMonoAnimator anim = m_animatorsGroups[m_currentAnimGroupIdx].animations[i];
            if(anim != null) {
                anim.Skip();
            }
        }
    }

    /// <summary>
    /// Method in charge of un-registering the schedule end callbacks.
    /// </summary>
    public void UnregisterEndCallbacks() {
        OnAnimatorSchedulerEnded = null;
        OnAnimatorSchedulerEndedOneShotEvent = null;

    }

    public void Reset() {
        if(m_animatorsGroups.Length > 0) {
            if(isRunning) {
                StopAllAnimations(false);
            }
            UnregisterEndCallbacks();
            m_groupAnimationToEnd = 0;
            m_currentAnimGroupIdx = 0;
        }
    }

    /// <summary>
    /// Return the number of animators groups setted to play.
    /// </summary>
    /// <returns>Number of animator groups.</returns>
    public int GetAnimatorGroupsCount() {
        return m_animatorsGroups.Length;
    }

    /// <summary>
    /// Start all animations in the passed group. Support null groups.
    /// </summary>
    /// <param name="groupToPlay">Group to play.</param>
    private void InternalStartAnimationsGroup(UIMonoAnimatorGroup groupToPlay) {
        var groupToPlayAnimations = groupToPlay.animations;
        // An empty group leaves the counter at 0. HandleAnimationSchedulingTimeEnded then drops it
        // to -1, clamps it back to 0 and moves on without raising the group-start callback.
        m_groupAnimationToEnd = groupToPlayAnimations.Length;
        if(groupToPlayAnimations.Length == 0) {
            HandleAnimationSchedulingTimeEnded();
            return;
        }

        LaunchCurrentAnimGroupCbk(groupToPlay);

        for(int i = 0; i < groupToPlayAnimations.Length; ++i) {
            UIMonoAnimator anim = groupToPlayAnimations[i];

            // An animator with a negative scheduling time reports only through Skip, so a group
            // holding one waits until it is skipped.
            if((anim != null) && (anim.gameObject.activeInHierarchy == true)) {
                // Removing then adding keeps one subscription if the same animator appears in more
                // than one group.
                anim.SchedulingTimeEndedOneShotEvent -= this.HandleAnimationSchedulingTimeEnded;
                anim.SchedulingTimeEndedOneShotEvent += this.HandleAnimationSchedulingTimeEnded;
                anim.StartAnimation(m_playingReverse);
            } else {
                // Null or inactive members count as reported immediately. With three members, one
                // of them null, the counter drops to 2 here, and the two timers then bring it to
                // 0.
                HandleAnimationSchedulingTimeEnded();
            }
        }
    }

    private void InternalStopAnimationsGroup(UIMonoAnimatorGroup groupToStopLooping) {
        for(int i = 0; i < groupToStopLooping.animations.Length; ++i) {
            UIMonoAnimator anim = groupToStopLooping.animations[i];

            // Non-looping animators are left running; they stop by themselves at their duration.
            if((anim != null) && (anim.loopType != UIMonoAnimator.LoopType.NONE)) {
                anim.StopAnimation(false);
            }
        }
    }

    private void LaunchCurrentAnimGroupCbk(UIMonoAnimatorGroup currentPlayingGroup) {
        m_animatorGroupCbk.InvokeSafe(currentPlayingGroup, m_currentAnimGroupIdx);
    }

    private void HandleAnimationSchedulingTimeEnded() {
        --m_groupAnimationToEnd;
        if(m_groupAnimationToEnd <= 0) {
            m_groupAnimationToEnd = 0;

            // Stop looping animators of current group...
            if(m_currentAnimGroupIdx < m_animatorsGroups.Length) {
                InternalStopAnimationsGroup(m_animatorsGroups[m_currentAnimGroupIdx]);
            }

            // ... and start next one if any.
            ++m_currentAnimGroupIdx;
            if(m_currentAnimGroupIdx < m_animatorsGroups.Length) {
                InternalStartAnimationsGroup(m_animatorsGroups[m_currentAnimGroupIdx]);
            } else {
                isRunning = false;

                // Dispatch event if any.
                OnAnimatorSchedulerEnded.InvokeSafe(this);

                // Dispatch single-run event
                if(OnAnimatorSchedulerEndedOneShotEvent != null) {
                    // Leave it to the client to re-register if desired
                    Action tmpEvent = OnAnimatorSchedulerEndedOneShotEvent;
                    OnAnimatorSchedulerEndedOneShotEvent = null;
                    tmpEvent();
                }
            }
        }
    }
}
