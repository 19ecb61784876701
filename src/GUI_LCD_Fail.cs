/*
 * Animates a failure texture by scrolling the UV offset at moveTextureVelocity per second
 * (wrapping at 100) and adding random jitter each frame: ±0.1 on the offsets and ±2 around a 15 ×
 * 15 tiling.
 */
using System;
using UnityEngine;
public class GUI_LCD_Fail : MonoBehaviour
	{
		private UITexture texture;
		private float factor = 0;
		public float moveTextureVelocity = 0.4f;

		void Awake ()
		{
			this.texture = this.GetComponent<UITexture> ();
		}

		void Update ()
		{
			this.factor = (this.factor + this.moveTextureVelocity * Time.deltaTime) % 100;
			this.texture.uvRect = new Rect (UnityEngine.Random.Range (-0.1f, 0.1f), factor + UnityEngine.Random.Range (-0.1f, 0.1f), 15.0f + UnityEngine.Random.Range (-2f, 2f), 15.0f + UnityEngine.Random.Range (-2f, 2f));
		}
	}
