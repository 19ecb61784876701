/*
 * Animates a set of UI graphics between normal, highlight and press colours over
 * m_transitionDuration seconds, and keeps a separate palette for the disabled state. Init records
 * each graphic's current colour as its normal colour. Press, Highlight and Normal take the colours
 * shown right now as the start point, set the state and enable the component. The base Update then
 * calls the matching Update method each frame until the target is reached, and that method
 * disables the component again. Disable and Enable swap the palette at once, without animating.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ColorTransitionBehaviour : GraphicTransitionBehaviour {

	float m_transitionTimer;
	Color[] m_normalColors;
	Color[] m_currentColors;
	/// <summary>
	/// Start colours of the running transition. They are copied from m_currentColors when a state
	/// is triggered, so an interrupted transition continues from the colour it had reached.
	/// </summary>
	Color[] m_onChangeStateColors;
	Color m_selectedHighLightColor;
	Color m_selectedPressColor;
	/// <summary>
	/// Targets of the transitions. Disable points them at the disabled colours, and Enable points
	/// them back at the normal and configured colours.
	/// </summary>
	Color[] m_selectedNormalColors;

	[SerializeField]
	Color m_pressColor = Color.green;
	[SerializeField]
	Color m_highLightColor = Color.white;
	[SerializeField]
	Color m_disabledNormalColor = Color.black;
	[SerializeField]
	Color m_disabledPressColor = Color.grey;
	[SerializeField]
	Color m_disabledHighLightColor = Color.grey;
	[SerializeField]
	float m_transitionDuration = 0.2f;

	//graphics to interpolate
	[SerializeField] Graphic[] m_targets;

	/// <summary>
	/// Runs from the base Awake. This part has no guard, so a second call records whatever colours
	/// the graphics show at that moment as their normal colours.
	/// </summary>
	public override void Init() {
		base.Init ();
		m_normalColors = new Color[m_targets.Length];
		m_currentColors = new Color[m_targets.Length];
		m_onChangeStateColors = new Color[m_targets.Length];
		m_selectedNormalColors = new Color[m_targets.Length];

		for(int i = 0; i < m_targets.Length; i++){
			m_normalColors [i] = m_targets [i].color;
			m_currentColors [i] = m_normalColors [i];
			m_selectedNormalColors [i] = m_normalColors [i];
		}
		m_selectedHighLightColor = m_highLightColor;
		m_selectedPressColor = m_pressColor;

		enabled = false;
	}

	public override void Press() {
		for(int i = 0; i < m_targets.Length; i++){
			m_onChangeStateColors [i] = m_currentColors [i];
		}
		m_transitionState = TransitonState.PRESS;
		m_timer = 0f;
		enabled = true;
	}

	public override void Normal() {
		for(int i = 0; i < m_targets.Length; i++){
			m_onChangeStateColors [i] = m_currentColors [i];
		}
		m_transitionState = TransitonState.NORMAL;
		m_timer = 0f;
		enabled = true;
	}

	public override void Highlight() {
		for(int i = 0; i < m_targets.Length; i++){
			m_onChangeStateColors [i] = m_currentColors [i];
		}
		m_transitionState = TransitonState.HIGHLIGHT;
		m_timer = 0f;
		enabled = true;
	}

	public override void Disable() {
		for(int i = 0; i < m_targets.Length; i++){
			m_onChangeStateColors [i] = m_disabledNormalColor;
			m_currentColors [i] = m_disabledNormalColor;
			m_targets[i].color = m_disabledNormalColor;
			m_selectedNormalColors [i] = m_disabledNormalColor;
		}
		m_selectedHighLightColor = m_disabledHighLightColor;
		m_selectedPressColor = m_disabledPressColor;
	}

	public override void Enable() {
		for(int i = 0; i < m_targets.Length; i++){
			m_onChangeStateColors [i] = m_normalColors [i];
			m_currentColors [i] = m_normalColors [i];
			m_targets[i].color = m_normalColors [i];
			m_selectedNormalColors [i] = m_normalColors [i];
		}
		m_selectedHighLightColor = m_highLightColor;
		m_selectedPressColor = m_pressColor;
	}

	protected override void UpdatePress() {
		if (m_timer < m_transitionDuration) {
			// p runs from 0 to 1 as the unscaled timer grows. With a 0.2 s duration, 0.05 s in
			// gives p = 0.25, a quarter of the way from the start colour to the press colour.
			var p = m_timer / m_transitionDuration;

			for(int i = 0; i < m_targets.Length; i++){
				m_currentColors [i] = Color.Lerp (m_onChangeStateColors [i], m_selectedPressColor, p);
				m_targets [i].color = m_currentColors [i];
			}

		} else {

			for(int i = 0; i < m_targets.Length; i++){
				m_targets [i].color = m_selectedPressColor;
			}

			// Disabling stops the base Update. It must not run in NONE, because the state table
			// has no entry for that state.
			enabled = false;
			m_transitionState = TransitonState.NONE;
		}
	}

	protected override void UpdateHighlight() {
		if (m_timer < m_transitionDuration) {
			var p = m_timer / m_transitionDuration;
			for(int i = 0; i < m_targets.Length; i++){
				m_currentColors [i] = Color.Lerp (m_onChangeStateColors [i], m_selectedHighLightColor, p);
				m_targets [i].color = m_currentColors [i];
			}

		} else {

			for(int i = 0; i < m_targets.Length; i++){
				m_targets [i].color = m_selectedHighLightColor;
			}

			enabled = false;
			m_transitionState = TransitonState.NONE;
		}
	}

	protected override void UpdateNormal() {
		if (m_timer < m_transitionDuration) {
			var p = m_timer / m_transitionDuration;
			for(int i = 0; i < m_targets.Length; i++){
				m_currentColors [i] = Color.Lerp (m_onChangeStateColors [i], m_selectedNormalColors [i], p);
				m_targets [i].color = m_currentColors [i];
			}

		} else {

			for(int i = 0; i < m_targets.Length; i++){
				m_targets [i].color = m_selectedNormalColors [i];
			}

			enabled = false;
			m_transitionState = TransitonState.NONE;
		}
	}
}
