using UnityEngine;

/// <summary>
/// Parking guidance display seen while docking at the gate: a line of advice and the readings
/// (distance to the stop point, speed against the suggested one, time left). The time turns
/// yellow at the first alert and red at the second.
/// </summary>
public class ParkingCameraScript : MonoBehaviour
{
	public UILabel messageLabel;
	public UILabel distanceLabel;
	public UILabel speedLabel;
	public UILabel timeLabel;

	public Color okColor = Color.green;
	public Color alertColor = Color.yellow;
	public Color badColor = Color.red;

	public void DisplayMessage(string message)
	{
		if (messageLabel != null)
			messageLabel.text = message;
	}

	public void DisplayData(float distance, bool positionOk, float suggestedSpeed, float speed, float timeLeft, float firstAlertTime, float secondAlertTime)
	{
		if (distanceLabel != null)
		{
			distanceLabel.text = string.Format("{0:0.0} m", distance);
			distanceLabel.color = positionOk ? okColor : Color.white;
		}
		if (speedLabel != null)
		{
			speedLabel.text = string.Format("{0:0} / {1:0} kt", speed, suggestedSpeed);
			speedLabel.color = speed > suggestedSpeed ? badColor : okColor;
		}
		if (timeLabel != null)
		{
			float shown = Mathf.Max(0f, timeLeft);
			timeLabel.text = string.Format("{0}:{1:00}", (int)shown / 60, (int)shown % 60);
			timeLabel.color = timeLeft <= secondAlertTime ? badColor : timeLeft <= firstAlertTime ? alertColor : okColor;
		}
	}
}
