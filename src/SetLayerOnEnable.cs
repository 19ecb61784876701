using UnityEngine;

/// <summary>
/// Sets the gameobject layer on enable.
/// </summary>
public class SetLayerOnEnable : MonoBehaviour {
	[SerializeField] LayerMask m_layer;

	/// <summary>
	/// Expects exactly one layer in the mask, so value 256 (bit 8) gives layer 8.
	/// </summary>
	void OnEnable() {
		
		// remove all props but one from the layermask value
		int layerNum = Mathf.RoundToInt(Mathf.Log(m_layer.value, 2));
		
		// then set the property on this gameobject
		NGUITools.SetLayer(gameObject, layerNum);
	}
}
