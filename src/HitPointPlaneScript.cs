using UnityEngine;

public class HitPointPlaneScript : MonoBehaviour {
	[SerializeField]
	private Transform arrowPlaneTransform;
	[SerializeField]
	private Transform colorPlaneTransform;
	private Material arrowMaterial;
	private LevelStep_Challenge levelStep;
	// Use this for initialization
	void Start () {
		// Instanced material: the alpha change reaches only this renderer.
		arrowMaterial = arrowPlaneTransform.GetComponent<MeshRenderer> ().material;
	}
	
	// Update is called once per frame
	void Update () {
		if (levelStep != null) {
			// Alpha follows the score, clamped by Lerp: a Result of 500 gives 0.5, and 1000 or
			// more is fully opaque.
			arrowMaterial.color = new Color (arrowMaterial.color.r, arrowMaterial.color.g, arrowMaterial.color.b, Mathf.Lerp (0f, 1f, levelStep.Result / 1000f));
		}
	}

	public void Init(float length, float width, LevelStep_Challenge levelStep) {
		this.levelStep = levelStep;
		colorPlaneTransform.localScale = new Vector3 (width, 1, length);
	}
}
