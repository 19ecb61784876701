using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-flight message box: the speaker's portrait and the text of a TextMessageEntity, shown for
/// the message's duration. A message of higher urgency than the one on screen replaces it at once;
/// otherwise the new message waits until the current one ends. A message that does not hide at the
/// end stays on screen, but the box counts as free again.
/// </summary>
public class GUIMessage : MonoBehaviour
{
	public UILabel messageLabel;
	public UISprite characterSprite;
	public GameObject messagePanel;
	public GameObject skipButton;

	private TextMessageEntity m_current;
	private float m_timeLeft;
	private bool m_processing;
	private bool m_skipEnabled = true;
	private Queue<TextMessageEntity> m_queue = new Queue<TextMessageEntity>();

	void Awake()
	{
		SetPanelVisible(false);
	}

	public void DisplayMessage(TextMessageEntity message)
	{
		if (message == null)
			return;

		if (m_processing && m_current != null && m_current.urgency > message.urgency)
		{
			m_queue.Enqueue(message);
			return;
		}
		Show(message);
	}

	private void Show(TextMessageEntity message)
	{
		if (m_current != null && m_current != message)
			m_current.isVisible = false;

		m_current = message;
		m_timeLeft = message.duration;
		m_processing = true;
		message.showed = true;
		message.isVisible = true;

		if (messageLabel != null)
			messageLabel.text = message.text;
		if (characterSprite != null)
			characterSprite.spriteName = string.IsNullOrEmpty(message.character) ? TextMessageEntity.DefaultExpression : message.character;
		SetPanelVisible(true);
		if (skipButton != null)
			skipButton.SetActive(m_skipEnabled);
	}

	/// <summary>
	/// True while a message is running its time or waiting to be shown.
	/// </summary>
	public bool isProcessingAMessage()
	{
		return m_processing || m_queue.Count > 0;
	}

	public bool isAvailable()
	{
		return !isProcessingAMessage();
	}

	/// <summary>
	/// Ends the current message now, as if its time had run out.
	/// </summary>
	public void skipMessage()
	{
		if (m_processing)
			EndCurrent(true);
	}

	/// <summary>
	/// Hides the message on screen; a waiting message is shown next.
	/// </summary>
	public void HideMessage()
	{
		EndCurrent(true);
	}

	/// <summary>
	/// Hides the message on screen and drops the waiting ones.
	/// </summary>
	public void Stop()
	{
		m_queue.Clear();
		EndCurrent(true);
	}

	public void SetSkipButtonEnabled(bool enabled)
	{
		m_skipEnabled = enabled;
		if (skipButton != null)
			skipButton.SetActive(enabled && m_processing);
	}

	void Update()
	{
		if (!m_processing)
			return;

		// Real time, so messages run out while the game is paused or slowed as well.
		m_timeLeft -= Time.unscaledDeltaTime;
		if (m_timeLeft <= 0f)
			EndCurrent(m_current == null || m_current.hideAtEnd);
	}

	private void EndCurrent(bool hide)
	{
		m_processing = false;
		if (skipButton != null)
			skipButton.SetActive(false);
		if (hide)
		{
			if (m_current != null)
				m_current.isVisible = false;
			m_current = null;
			SetPanelVisible(false);
		}
		if (m_queue.Count > 0)
			Show(m_queue.Dequeue());
	}

	private void SetPanelVisible(bool visible)
	{
		if (messagePanel != null)
			messagePanel.SetActive(visible);
		else if (messageLabel != null)
			messageLabel.enabled = visible;
	}
}
