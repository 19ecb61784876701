/*
 * Shows a list of reminder messages one at a time, keeping at least minSecondsBetweenMessage
 * between them and never interrupting a message already on screen. With repeat on it cycles back
 * to the first message; otherwise it stops after the last one, and ShowIfCan returns false from
 * then on.
 */
using UnityEngine;

public class TextMessagePool
{
	private GUIMessage guiMessage;
	private TextMessageEntity[] messages;
	public float minSecondsBetweenMessage;
	private float nextValidTimeToShowMessage;
	private int nextMessageIndex;
	private bool repeat = true;
	
	public TextMessagePool(float _minSecondsBetweenMessage, bool _repeat, params TextMessageEntity[] _messages)
	{
		guiMessage = Manager.instance.GUIMessage;
		messages = _messages;
		minSecondsBetweenMessage = _minSecondsBetweenMessage;
		repeat = _repeat;
		nextValidTimeToShowMessage = 0f;
	}
	
	public TextMessagePool(float _minSecondsBetweenMessage, params TextMessageEntity[] _messages) : this(_minSecondsBetweenMessage, true, _messages) { }

	public bool ShowIfCan()
	{
		// Zero marks the first call, so the first reminder may show at once.
		if(nextValidTimeToShowMessage == 0)
			nextValidTimeToShowMessage = Time.time;

		if (Time.time < nextValidTimeToShowMessage)
		{
			return false;
		}
		else if (this.guiMessage.isProcessingAMessage())
		{
			return false;
		}
		else
		{
			int nextIndex = nextMessageIndex + 1;
			bool validMessage = repeat || nextMessageIndex < messages.Length;
			
			if (validMessage)
			{
				this.messages[this.nextMessageIndex].Show();
				// Example with three messages: index 2 moves to 0 when repeating, or to 3 when
				// not, which makes every later call invalid.
				this.nextMessageIndex = repeat ? nextIndex % this.messages.Length : nextIndex;
				this.nextValidTimeToShowMessage = Time.time + this.minSecondsBetweenMessage;
			}
			
			// Also false while the pool is waiting or a message is showing, so callers can't tell
			// these cases apart.
			return validMessage;
		}
	}
}
