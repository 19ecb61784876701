/*
 * Swaps the sprite of a set of Images for pressed, highlighted and normal states, with separate
 * sprites used while disabled. Init records each Image's current sprite as its normal sprite and
 * leaves the component off. A state call sets m_transitionState and enables it, and the matching
 * Update method assigns the sprite in one step, clears the state and disables the component again.
 * Disable and Enable change the sprite immediately and choose which set of sprites later state
 * changes use.
 */
using UnityEngine;
using UnityEngine.UI;


public class SpriteTransitionBehaviour : GraphicTransitionBehaviour
{
	[SerializeField]
	private Image[] m_targets;
	[SerializeField]
	private Sprite m_pressSprite;
	[SerializeField]
	private Sprite m_highlightSprite;
	[SerializeField]
	private Sprite m_disabledNormalSprite;
	[SerializeField]
	private Sprite m_disabledPressSprite;
	[SerializeField]
	private Sprite m_disabledHighlightSprite;

	private Sprite[] m_normalSprite;
	/// <summary>
	/// Sprites the Update methods assign: the configured ones while enabled, the disabled variants
	/// after Disable.
	/// </summary>
	private Sprite m_selectedHighlightSprite;
	private Sprite m_selectedPressSprite;
	private Sprite[] m_selectedNormalSprite;



	public override void Init()
    {
		base.Init ();
		m_normalSprite = new Sprite[m_targets.Length] ;
		m_selectedNormalSprite = new Sprite[m_targets.Length] ;

		for (int i = 0; i < m_targets.Length; ++i)
		{
			m_normalSprite[i] = m_targets[i].sprite;
			m_selectedNormalSprite [i] = m_normalSprite [i];
		}
		m_selectedHighlightSprite = m_highlightSprite;
		m_selectedPressSprite = m_pressSprite;

		enabled = false;
	}

	public override void Press()
	{
		m_transitionState = TransitonState.PRESS;

		enabled = true;
	}

	public override void Highlight()
	{
		m_transitionState = TransitonState.HIGHLIGHT;

		enabled = true;
	}

	public override void Normal()
	{
		m_transitionState = TransitonState.NORMAL;
		enabled = true;
	}

	public override void Disable()
	{
		// Applies the disabled normal sprite at once; later Press or Highlight calls show the
		// disabled press and highlight sprites.
		for (int i = 0; i < m_targets.Length; ++i)
		{
			m_targets[i].sprite = m_disabledNormalSprite;
			m_selectedNormalSprite [i] = m_disabledNormalSprite;
		}
		m_selectedHighlightSprite = m_disabledHighlightSprite;
		m_selectedPressSprite = m_disabledPressSprite;
	}

	public override void Enable()
	{
		for (int i = 0; i < m_targets.Length; ++i)
		{
			m_targets[i].sprite = m_normalSprite[i];
			m_selectedNormalSprite[i] = m_normalSprite [i];
		}
		m_selectedHighlightSprite = m_highlightSprite;
		m_selectedPressSprite = m_pressSprite;
	}

    protected override void UpdatePress()
    {
        // No timing or blend: the swap completes on the first update after Press.
        for (int i = 0; i < m_targets.Length; ++i)
        {
			m_targets[i].sprite = m_selectedPressSprite;
        }

        m_transitionState = TransitonState.NONE;
        enabled = false;
    }

	protected override void UpdateHighlight()
	{
		for (int i = 0; i < m_targets.Length; ++i)
		{
			m_targets[i].sprite = m_selectedHighlightSprite;
		}
		m_transitionState = TransitonState.NONE;
        enabled = false;
    }

    protected override void UpdateNormal()
    {
        for (int i = 0; i < m_targets.Length; ++i)
        {
			m_targets[i].sprite = m_selectedNormalSprite[i];
        }

        m_transitionState = TransitonState.NONE;
        enabled = false;
    }
}
