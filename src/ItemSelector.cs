/*
 * Keeps one selected item among registered slide animators, sliding the chosen one toward the
 * target offset and the previous one back. AddTarget gives each animator the shared positions and
 * duration, and indices follow the order of registration.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSelector : MonoBehaviour 
{	
	#region members
	private float m_scaleFactor;

	[SerializeField]
	private Vector2 m_normalPosition = Vector2.zero;
	[SerializeField]
	private Vector2 m_targetPosition = new Vector2(0f, 18f);
	[SerializeField]
	private float m_transitionDuration = 0.3f;

	private List<SlideAnimator> m_targets = new List<SlideAnimator> ();

	/// <summary>
	/// -1 means nothing is selected.
	/// </summary>
	private int m_prevSelectedIndex = -1;
	#endregion

	public int SelectedDimensionChange { get; private set; }

	#region public

	public void AddTarget(SlideAnimator target)
	{
		target.Set (m_normalPosition, m_targetPosition, m_transitionDuration);
		m_targets.Add (target);
	}

	public void Init()
	{
	}

	public void Reset()
	{
		// Snaps the previous selection back with no transition. Index -1 matches no target.
		DeselectInstant (m_prevSelectedIndex);
		m_prevSelectedIndex = -1;
	}
	
	public void Select(int index)
	{
		// Selecting the current index again does nothing.
		if (m_prevSelectedIndex != index)
		{
			if (m_prevSelectedIndex != -1)
			{
				Deselect (m_prevSelectedIndex);
			}

			m_prevSelectedIndex = index;

			// An out-of-range index is still recorded as selected but animates nothing.
			if (index >= 0 && index < m_targets.Count)
			{
				m_targets[index].StartAnimation();
				// A new end handler is attached on every selection. It stops the animation in its
				// forward state once it ends.
				m_targets[index].AnimationEndedOneShotEvent += () => {
					m_targets[index].StopAnimation(false);
				};
			}		
		}		
	}

	public void Deselect(int index)
	{		
		if (index >= 0 && index < m_targets.Count)
		{
			m_targets[index].StartAnimation(true);
			m_targets[index].AnimationEndedOneShotEvent += () => {
				m_targets[index].StopAnimation(true);
			};
		}		
	}

	public void DeselectInstant(int index)
	{		
		if (index >= 0 && index < m_targets.Count)
		{
			m_targets[index].StopAnimation(true);
		}		
	}
	#endregion
}
