/*
 * Animates the localScale of a set of transforms between normal, highlighted and pressed scales
 * over m_transitionDuration seconds. A second set of target scales is used while disabled. Init
 * records each target's starting scale as its normal scale and must run before any state call,
 * because it allocates the per-target arrays. Press, Highlight and Normal take the current scale
 * as their start point, reset the timer and enable the component. The matching Update method then
 * interpolates each frame and disables the component when time runs out, while Disable and Enable
 * snap the targets at once and swap which scales later transitions head toward.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ScaleTransitionBehaviour : GraphicTransitionBehaviour
{
	[SerializeField]
	private Transform[] m_targets;
	[SerializeField]
	private Vector2 m_pressScale = new Vector2(0.95f, 0.95f);
	[SerializeField]
	private Vector2 m_highlightScale = new Vector2(0.9f, 0.9f);
	[SerializeField]
	private Vector2 m_disabledNormalScale = new Vector2(0f,0f);
	[SerializeField]
	private Vector2 m_disabledPressScale = new Vector2(0f,0f);
	[SerializeField]
	private Vector2 m_disabledHighlightScale = new Vector2(0f,0f);
	[SerializeField]
	private float m_transitionDuration = 0.2f;


	/// <summary>
	/// Per-target scale captured in Init; Enable snaps back to it.
	/// </summary>
	private Vector2[] m_normalScale;
    private Vector2[] m_currentScale;
	/// <summary>
	/// Start point of the running interpolation, copied from m_currentScale when a state call
	/// begins, so a transition interrupted midway continues from where it stopped instead of
	/// jumping.
	/// </summary>
	private Vector2[] m_onChangeStateScale;

	/// <summary>
	/// The scales the Update methods actually aim for: the configured scales while enabled, the
	/// disabled variants after Disable.
	/// </summary>
	private Vector2 m_selectedHighlightScale;
	private Vector2 m_selectedPressScale;
	private Vector2[] m_selectedNormalScale;


	public override void Init()
	{
		base.Init ();
		m_normalScale = new Vector2[m_targets.Length];
		m_currentScale = new Vector2[m_targets.Length];
		m_onChangeStateScale = new Vector2[m_targets.Length];
		m_selectedNormalScale = new Vector2[m_targets.Length];

		for (int i = 0; i < m_targets.Length; ++i)
		{
			m_normalScale[i] = m_targets[i].localScale;
			m_currentScale[i] = m_normalScale[i];
			m_selectedNormalScale[i] = m_normalScale [i];
		}
		m_selectedHighlightScale = m_highlightScale;
		m_selectedPressScale = m_pressScale;

		// Starts idle; a later state call switches the component on.
		enabled = false;
	}

	public override void Press()
	{
		for (int i = 0; i < m_targets.Length; ++i)
		{
			m_onChangeStateScale[i] = m_currentScale[i];
		}

		m_transitionState = TransitonState.PRESS;
		m_timer  = 0;
		enabled = true;
	}

	public override void Normal()
	{
		for (int i = 0; i < m_targets.Length; ++i)
		{
			m_onChangeStateScale[i] = m_currentScale[i];
		}

		m_transitionState = TransitonState.NORMAL;
		m_timer  = 0;
		enabled = true;
	}

	public override void Highlight()
	{
		for (int i = 0; i < m_targets.Length; ++i)
		{
			m_onChangeStateScale[i] = m_currentScale[i];
		}
		m_transitionState = TransitonState.HIGHLIGHT;
		m_timer  = 0;
		enabled = true;
	}

	public override void Disable()
	{
		for (int i = 0; i < m_targets.Length; ++i)
		{
			// Does not stop a running transition; it carries on from the disabled scale toward the
			// disabled variant of its target state.
			m_onChangeStateScale[i] = m_disabledNormalScale;
			m_currentScale[i] = m_disabledNormalScale;
			m_targets[i].localScale = m_disabledNormalScale;
			m_selectedNormalScale [i] = m_disabledNormalScale;
		}
		m_selectedHighlightScale = m_disabledHighlightScale;
		m_selectedPressScale = m_disabledPressScale;
	}

	public override void Enable()
	{
		for (int i = 0; i < m_targets.Length; ++i)
		{
			m_onChangeStateScale[i] = m_normalScale[i];
			m_currentScale[i] = m_normalScale[i];
			m_targets[i].localScale = m_normalScale[i];
			m_selectedNormalScale[i] = m_normalScale [i];
		}
		m_selectedHighlightScale = m_highlightScale;
		m_selectedPressScale = m_pressScale;
	}

    protected override void UpdatePress()
    {
        if (m_timer < m_transitionDuration)
        {
            // Fraction of the transition elapsed: with the default 0.2 s and m_timer at 0.05 this
            // is 0.25, so a start of (1,1) moving to the default press (0.95,0.95) gives
            // (0.9875,0.9875).
            float normalizedValue = m_timer / m_transitionDuration;
			for (int i = 0; i < m_targets.Length; ++i)
			{
				m_currentScale[i] = Vector3.Lerp(m_onChangeStateScale[i], m_selectedPressScale, normalizedValue);
				m_targets[i].localScale = m_currentScale[i];
			}

		}
		else
		{
			// Once the timer reaches the duration, lands exactly on the target, switches the
			// component off and clears the state.
			for (int i = 0; i < m_targets.Length; ++i)
			{
				m_targets[i].localScale = m_selectedPressScale;
			}
			enabled = false;
			m_transitionState = TransitonState.NONE;
		}
    }

	protected override void UpdateHighlight()
	{
		if (m_timer < m_transitionDuration)
		{
			float normalizedValue = m_timer / m_transitionDuration;

			for (int i = 0; i < m_targets.Length; ++i)
			{
				m_currentScale[i] = Vector3.Lerp(m_onChangeStateScale[i], m_selectedHighlightScale, normalizedValue);
				m_targets[i].localScale = m_currentScale[i];
			}
		}
		else
		{
			for (int i = 0; i < m_targets.Length; ++i)
			{
				m_targets[i].localScale = m_selectedHighlightScale;
			}
			enabled = false;
			m_transitionState = TransitonState.NONE;
		}
	}

    protected override void UpdateNormal()
    {
        if (m_timer < m_transitionDuration)
        {
            float normalizedValue = m_timer / m_transitionDuration;

			for (int i = 0; i < m_targets.Length; ++i)
			{
				// Normal uses a per-target array because each target's own starting scale is its
				// resting scale, while press and highlight share one scale for all targets.
				m_currentScale[i] = Vector3.Lerp(m_onChangeStateScale[i], m_selectedNormalScale[i], normalizedValue);
				m_targets[i].localScale = m_currentScale[i];
			}
		}
		else
		{
			for (int i = 0; i < m_targets.Length; ++i)
			{
				m_targets[i].localScale = m_selectedNormalScale[i];
			}
			enabled = false;
			m_transitionState = TransitonState.NONE;
		}
	}

}
