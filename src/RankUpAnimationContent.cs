using System.Collections.Generic;
using UnityEngine;

public class RankUpAnimationContent : UIContent
{
	[SerializeField]
	private UIMonoAnimatorScheduler m_showAnimation;

	[SerializeField]
	private UIMonoAnimatorScheduler m_hideAnimation;

	[SerializeField]
	private GameObject m_airplaneViewPrefab;

	[SerializeField]
	private AircraftsForRankView m_rankUpView;

	public override void ContentDidLoad()
	{
		m_showAnimation.SetOnAnimatorsGroupStartCallback(OnShowAnimationPhaseChanged);
	}

	public void AnimateForRank(int rank)
	{
		// Rank is 1-based while airplanesByRank is indexed from 0, so rank 1 reads entry 0.
		List<AirplaneData> airplanesInRank = ApplicationContext.current.serverPlayFab.datasets.airplanesByRank[rank - 1];
		m_rankUpView.InitWith(rank, true, base.atlas, Localization.Get(LocalizationKeys.Ranking.GetRankTitleKey(rank)), Localization.Get(LocalizationKeys.Ranking.GetRankDescKey(rank)), null, null, m_airplaneViewPrefab, airplanesInRank);
		m_rankUpView.Refresh(true);
		// Removing before adding keeps a single handler when AnimateForRank runs more than once.
		m_showAnimation.OnAnimatorSchedulerEndedOneShotEvent -= OnShowAnimationCompleted;
		m_showAnimation.OnAnimatorSchedulerEndedOneShotEvent += OnShowAnimationCompleted;
		m_showAnimation.StartAnimations();
	}

	public void HideAnimated(System.Action onHideCompleted)
	{
		// Stop the show animation first so it does not run alongside the hide.
		m_showAnimation.StopAllAnimations(true);
		m_hideAnimation.OnAnimatorSchedulerEndedOneShotEvent += onHideCompleted;
		m_hideAnimation.StartAnimations();
	}

	private void OnShowAnimationPhaseChanged(UIMonoAnimatorScheduler.UIMonoAnimatorGroup animGroup, int idx)
	{
		// Group 0 is the first group, so the level-up sound plays once as the show starts.
		if (idx == 0)
		{
			AudioManager audioManager = ApplicationContext.current.audioManager;
			audioManager.PlayFXOneShot(audioManager.audioReferences.levelup);
		}
	}

	private void OnShowAnimationCompleted()
	{
		// Once the show ends, redraw without animation so the view settles in its final state.
		m_rankUpView.Refresh(false);
	}
}
