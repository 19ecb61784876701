/*
 * In Awake, registers this object's camera render texture in a static name-to-texture map, which
 * DisplayRuntimeRemapping reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisplayIdentifier : MonoBehaviour {
		public string DisplayName;

		/// <summary>
		/// Static, so it outlives any single instance. A repeated DisplayName overwrites the
		/// earlier entry.
		/// </summary>
		public static Dictionary<string, RenderTexture> mapping=new Dictionary<string, RenderTexture>();

		private void Awake() {
				mapping[DisplayName] = GetComponent<Camera>().targetTexture;
		}
}
