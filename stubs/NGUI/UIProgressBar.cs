// Stand-in for NGUI's UIProgressBar (Tasharen NGUI 3.x, global namespace): a 0..1 value, optionally
// snapped to a number of steps, that runs its onChange callbacks when it changes. It is a stand-in
// written from the game's calls, not NGUI's code. Nothing is drawn and no touch moves it here.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	/// <summary>The way the bar fills as the value grows.</summary>
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom,
	}

	/// <summary>Called when the user lets go of the bar after dragging it.</summary>
	public delegate void OnDragFinished();

	public FillDirection fillDirection = FillDirection.LeftToRight;

	/// <summary>0 or 1 for a continuous value; otherwise the number of positions, evenly spread over 0..1.</summary>
	public int numberOfSteps = 0;

	/// <summary>Run, in order, each time the value changes.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public OnDragFinished onDragFinished;

	[SerializeField] private float m_rawValue = 1f;

	/// <summary>
	/// The value, 0 to 1. With numberOfSteps above 1 it reads as the nearest step, e.g. with 5 steps
	/// 0.3 reads 0.25. Setting it clamps; if the value read changes, onChange runs.
	/// </summary>
	public float value
	{
		get { return Snap(m_rawValue); }
		set
		{
			float before = Snap(m_rawValue);
			m_rawValue = Mathf.Clamp01(value);
			if (Snap(m_rawValue) != before)
			{
				EventDelegate.Execute(onChange);
			}
		}
	}

	private float Snap(float v)
	{
		if (numberOfSteps > 1)
		{
			float last = numberOfSteps - 1;
			return Mathf.Round(v * last) / last;
		}
		return v;
	}
}
