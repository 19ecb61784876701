/*
 * Paints every graphic in m_graphicTargets with the toggle colour when ToggleChange receives true,
 * and with the untoggle colour when it receives false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorToggleBehaviour : ToggleBehaviour {

	[SerializeField] Graphic[] m_graphicTargets;
	[SerializeField] Color m_toggleColor = Color.white;
	[SerializeField] Color m_untoggleColor = Color.black;

	void Awake(){
	}

	public override void ToggleChange(bool value) {
		var color = (value)? m_toggleColor: m_untoggleColor;
		for (int i = 0; i < m_graphicTargets.Length; i++) {
			m_graphicTargets [i].color = color;
		}
	}
}
