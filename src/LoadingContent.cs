/*
 * Loading screen that shows localized loading and tip text, a progress bar and an optional
 * secondary status line. The loading and tip text are set right away if localization is ready, or
 * once it finishes initializing. Progress either jumps the fill at once or tweens it, and the end
 * of a tween fires a one-shot event. A coroutine keeps each secondary message visible for a
 * minimum time. Completed hides the screen and either starts or resumes the active level.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class LoadingContent : UIContent, IUpdateProgress
{
	/// <summary>
	/// Targets above this snap to a full bar instead of tweening, so 0.995 sets the fill to 1 at
	/// once.
	/// </summary>
	private const float COMPLETED_PROGRESS = 0.99f;
	[SerializeField]
	private TextLocalized m_loadingText;
	[SerializeField]
	private TextLocalized m_additionalLoadingText;
	[SerializeField]
	private TextLocalized m_tipText;
	/// <summary>
	/// Minimum seconds a newly set secondary message stays visible before a clear request may take
	/// effect.
	/// </summary>
	private float m_minAdditionalLoadingTextTime = 0.7f;
	private float m_currentAdditionalLoadingTextTime;
	private bool m_coroutineStarted;
	private bool m_hideAdditionalLoading;
	[SerializeField]
	private UIMonoAnimator m_rotateAnimator;
	[SerializeField]
	private ImageFillAmountAnimator m_progressImageAnimator;
	[SerializeField]
	private Text m_playFabIDText;
	public event Action AnimationCompletedOneShot;
	public override void ContentDidLoad()
	{
		m_progressImageAnimator.AnimationCompleted += OnAnimationCompleted;
	}
	protected override void ContentWillUnload()
	{
		m_progressImageAnimator.AnimationCompleted -= OnAnimationCompleted;
	}
	protected override void ContentWillAppear()
	{
		uiManager.HideFullScreenActivityIndicator();
		base.transform.SetAsLastSibling();
		if (Localization.instance.IsInitialized)
		{
			SetLoadingAndTipText();
		}
		else
		{
			// Removing before adding keeps the handler from being attached twice if the screen
			// appears again before localization is ready.
			Localization.instance.InitializationSuccess -= SetLoadingAndTipText;
			Localization.instance.InitializationSuccess += SetLoadingAndTipText;
		}
	}
	public void SetAdditionalText(string key)
	{
		// Unity's overloaded equality makes this false once the component is destroyed, so late
		// calls do nothing.
		if (this != null)
		{
			// Each non-empty key resets the countdown to 0.7 seconds, and the flag lets only one
			// CountTime coroutine run at a time.
			if (key != string.Empty)
			{
				m_additionalLoadingText.SetKey(key);
				m_currentAdditionalLoadingTextTime = m_minAdditionalLoadingTextTime;
				m_hideAdditionalLoading = false;
				if (!m_coroutineStarted)
				{
					m_coroutineStarted = true;
					StartCoroutine(CountTime());
				}
			}
			else if (m_currentAdditionalLoadingTextTime <= 0f)
			{
				m_additionalLoadingText.SetText(string.Empty);
			}
			else
			{
				// Defers the clear, and CountTime calls back with an empty key when the countdown
				// reaches zero.
				m_hideAdditionalLoading = true;
			}
		}
	}
	private void SetLoadingAndTipText()
	{
		// Unsubscribing here makes the text setup run only once per subscription.
		Localization.instance.InitializationSuccess -= SetLoadingAndTipText;
		m_loadingText.SetKey("loading");
		m_tipText.SetKey(LocalizationKeys.Tips.GetRandomTipKey());
	}
	private void OnAnimationCompleted(UIMonoAnimator fillAnimator)
	{
		if (this.AnimationCompletedOneShot != null)
		{
			// The event is cleared before invoking, so each subscribed handler runs for only one
			// tween completion.
			Action animationCompletedOneShot = this.AnimationCompletedOneShot;
			this.AnimationCompletedOneShot = null;
			animationCompletedOneShot();
		}
	}
	private void StartAnimation()
	{
	}
	private void StopAnimation()
	{
	}
	protected override void ContentWillDisappear()
	{
		Localization.instance.InitializationSuccess -= SetLoadingAndTipText;
	}
	public void UpdateProgress(float normalizedValue)
	{
		if (m_progressImageAnimator != null)
		{
			// Stops any running tween so it does not overwrite the value set directly.
			m_progressImageAnimator.StopAnimation(false);
			m_progressImageAnimator.SetCurrentFillAmount(normalizedValue);
		}
	}
	public void UpdateProgressAnimated(float normalizedValue)
	{
		UpdateProgress(normalizedValue, m_progressImageAnimator.currentDurationInSecs);
	}
	public void UpdateProgress(float normalizedValue, float duration)
	{
		if (m_progressImageAnimator != null)
		{
			if (normalizedValue > COMPLETED_PROGRESS)
			{
				m_progressImageAnimator.StopAnimation(false);
				m_progressImageAnimator.SetCurrentFillAmount(1f);
			}
			else
			{
				// Tweens from the bar's current fill to the target value.
				m_progressImageAnimator.Set(m_progressImageAnimator.image.fillAmount, normalizedValue);
				m_progressImageAnimator.StartAnimation();
			}
		}
	}
	public void Completed()
	{
		// On the first completion the in-game UI is shown and the mission starts, and later
		// completions resume the level after hiding.
		if (!Level.ActiveLevel.Started)
		{
			Manager.instance.UIInGame.SetActive(true);
			Level.ActiveLevel.StartMission();
			HideAndUnload();
		}
		else
		{
			HideAndUnload();
			Level.ActiveLevel.SetResumed();
		}
	}
	private IEnumerator CountTime()
	{
		while (true)
		{
			m_currentAdditionalLoadingTextTime -= Time.smoothDeltaTime;
			if (m_currentAdditionalLoadingTextTime <= 0f)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		// Cleared before the deferred hide so a later key can start a new countdown.
		m_coroutineStarted = false;
		if (m_hideAdditionalLoading)
		{
			SetAdditionalText(string.Empty);
		}
	}
}
