/*
 * Switches a toggle between the player's own airline panel and the other-airlines panel, and shows
 * a contract count, grind-type icons and their animations. Init wires the toggle and subscribes to
 * the static player-name event, and OnDestroy unsubscribes, so the own-airline title keeps
 * following the current display name.
 */
using System;
using UnityEngine;

#pragma warning disable 0649
public class AirlineToggleView : MonoBehaviour
{
	#region PRIVATE_FIELDS

	[SerializeField]
	private UIBaseToggle m_toggle;
	
	[SerializeField]
	private GameObject m_myAirlineContainer;
	
	[SerializeField]
	private GameObject m_otherAirlinesContainer;
	
	[SerializeField]
	private Notifier m_myNotifications;
	
	[SerializeField]
	private GameObject m_otherSoftIcon;

	[SerializeField]
	private UIMonoAnimator m_otherSoftIconAnimation;

	[SerializeField]
	private GameObject m_otherFpIcon;

	[SerializeField]
	private UIMonoAnimator m_otherFpIconAnimation;

	[SerializeField]
	private TextLocalized m_myAirlineTitle;

	[SerializeField]
	private TextLocalized m_otherAirlinesTitle;

	#endregion
	
	#region MONO_BEHAVIOUR

	

	#endregion
	
	#region PUBLIC_METHODS

	public void Init(Action<bool> onToggleValueChanged, bool startsSelected)
	{
		m_toggle.InitWithGraphicToggle(onToggleValueChanged, startsSelected);
		m_myAirlineTitle.SetText(ApplicationContext.current.serverPlayFab.playerData.userAirlineData.DisplayName);

		m_otherAirlinesTitle.SetKey("flightlist_grind_title");
		// Removing before adding keeps a repeated Init from registering the handler twice on the
		// static event.
		PlayerUtilsAPI.PlayerNameChanged -= OnPlayerNameChanged;
		PlayerUtilsAPI.PlayerNameChanged += OnPlayerNameChanged;
	}
	
	private void OnDestroy()
	{
		PlayerUtilsAPI.PlayerNameChanged -= OnPlayerNameChanged;
	}
	
	private void OnPlayerNameChanged(string newName)
	{
		m_myAirlineTitle.SetText(ApplicationContext.current.serverPlayFab.playerData.userAirlineData.DisplayName);
	}

	public void ShowMyAirlineInfo()
	{
		m_myAirlineContainer.SetActive(true);
		m_otherAirlinesContainer.SetActive(false);
		// The notifier gets the size of the global contract list at the moment this panel is
		// shown.
		m_myNotifications.ShowNotification(RW_Main.Contracts.Count);
	}
	
	public void ShowOtherAirlinesInfo(HintsManager.GrindNeeded grindNeeded)
	{
		m_otherAirlinesContainer.SetActive(true);
		m_myAirlineContainer.SetActive(false);
		// FP shows only the FP icon, SOFT and ALL show only the soft icon, and any other value
		// hides both.
		m_otherFpIcon.SetActive(grindNeeded == HintsManager.GrindNeeded.FP);
		m_otherSoftIcon.SetActive(grindNeeded == HintsManager.GrindNeeded.SOFT || grindNeeded == HintsManager.GrindNeeded.ALL);
	}

	public void StartGrindTypeAnimation(HintsManager.GrindNeeded grindNeeded)
	{
		// The icon animated here is the one that ShowOtherAirlinesInfo makes visible for the same
		// value.
		if(grindNeeded == HintsManager.GrindNeeded.FP)
		{
			m_otherFpIconAnimation.StopAnimation(true);
			m_otherFpIconAnimation.StartAnimation();
		}
		else if(grindNeeded == HintsManager.GrindNeeded.SOFT || grindNeeded == HintsManager.GrindNeeded.ALL)
		{
			m_otherSoftIconAnimation.StopAnimation(true);
			m_otherSoftIconAnimation.StartAnimation();
		}
	}

	public void SetInteractable(bool interactable)
	{
		// A non-interactable toggle gets a waiting title, and Init resets it to the grind title.
		if(interactable) m_otherAirlinesTitle.SetKey("flightlist_grind_title");
		else m_otherAirlinesTitle.SetKey("flightlist_grind_wait");
		
		m_toggle.SetInteractable(interactable);
	}

	#endregion
	
	#region PRIVATE_METHODS
	
	

	#endregion
}
#pragma warning restore 0649
