/*
 * In Start, looks up the render texture registered under DisplayName and assigns it to this
 * renderer's material. An unknown name only logs the attempt.
 */
using UnityEngine;

public class DisplayRuntimeRemapping : MonoBehaviour {
		public string DisplayName;
		
		private void Start() {
				Debug.Log ("Trying remapping Display:" + DisplayName);
				if (DisplayIdentifier.mapping.ContainsKey (DisplayName)) {
						Debug.Log ("Display:" + DisplayName + " remapping success");
						// sharedMaterial is the material asset used by every renderer that shares
						// it, so all of them show the new texture.
						GetComponent<Renderer> ().sharedMaterial.mainTexture = DisplayIdentifier.mapping[DisplayName];
				}
		}
}
