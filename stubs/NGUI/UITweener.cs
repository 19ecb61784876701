// Stand-in for NGUI's UITweener (Tasharen NGUI 3.x, global namespace): the base of tweens, which move a
// factor from 0 to 1 (or back) over a duration, one step each frame while enabled, and apply it. It is a
// stand-in written from the game's calls, not NGUI's code. Time is real (unscaled) time, as NGUI's
// default.
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>Seconds from one end to the other.</summary>
	public float duration = 1f;

	private float m_factor = 0f;
	private Direction m_direction = Direction.Forward;

	/// <summary>Plays from the current factor toward 1.</summary>
	public void PlayForward()
	{
		m_direction = Direction.Forward;
		enabled = true;
	}

	/// <summary>Puts the factor back at the start of the current direction and applies it.</summary>
	public void ResetToBeginning()
	{
		m_factor = m_direction == Direction.Reverse ? 1f : 0f;
		OnUpdate(m_factor, false);
	}

	private void Update()
	{
		float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
		m_factor = Mathf.Clamp01(m_factor + (int)m_direction * step);
		bool finished = m_direction == Direction.Reverse ? m_factor <= 0f : m_factor >= 1f;
		OnUpdate(m_factor, finished);
		if (finished) enabled = false;
	}

	/// <summary>Applies the factor (0 start, 1 end) to whatever the tween drives.</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}
