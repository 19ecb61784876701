/*
 * Drives the primary display's ILS indicator from the navigation state. Start hides both object
 * groups. On any change of range or landing alignment, Update shows the first group while in range
 * and the second only when also aligned, and plays the on or off clip unless the AudioSource is
 * already playing. While in range, it rewrites the TO/FROM label on change and eases the two
 * deviation lines toward the clamped angles.
 */
using UnityEngine;
public class GUI_PFD_ILS : MonoBehaviour
	{
		public float hLineMoveAmount = 80f;
		public float vLineMoveAmount = 60f;
		public GameObject[] ILSActivateObjects;
		public GameObject[] ILSAlignedActivateObjects;
		public Transform hLine;
		public Transform vLine;
		public UILabel label;
		public AudioClip IlsOnClip;
		public AudioClip IlsOffClip;
		private float currentH;
		private float currentV;
		/// <summary>
		/// This starts false, so a first frame that is already in range counts as a change and
		/// shows the groups and plays the on clip.
		/// </summary>
		private bool currentIsInRange;
		private bool currentIsTo = true;
		private bool currentIsAlignedForLanding = false;

		private void Start ()
		{
			GameObject[] iLSActivateObjects = this.ILSActivateObjects;
			for (int i = 0; i < iLSActivateObjects.Length; i++) {
				GameObject o = iLSActivateObjects [i];
				o.SetActive (false);
			}
			GameObject[] ILSAlignedActivateObjects = this.ILSAlignedActivateObjects;
			for (int i = 0; i < ILSAlignedActivateObjects.Length; i++) {
				GameObject o = ILSAlignedActivateObjects [i];
				o.SetActive (false);
			}
		}

		private void Update ()
		{
			RW_NavigationState state = RW_NavigationManager.instance.NavigationState;
			if (state.isInRange != this.currentIsInRange || currentIsAlignedForLanding != state.isAlignedForLanding) {
				GameObject[] iLSActivateObjects = this.ILSActivateObjects;
				for (int i = 0; i < iLSActivateObjects.Length; i++) {
					GameObject o = iLSActivateObjects [i];
					o.SetActive (state.isInRange);
				}
				GameObject[] ILSAlignedActivateObjects = this.ILSAlignedActivateObjects;
				for (int i = 0; i < ILSAlignedActivateObjects.Length; i++) {
					GameObject o = ILSAlignedActivateObjects [i];
					o.SetActive (state.isInRange && state.isAlignedForLanding);
				}
				// A clip that is already playing is not interrupted, so a change arriving during
				// it gets no sound of its own.
				if (!base.GetComponent<AudioSource> ().isPlaying) {
					// The off clip plays on any change while out of range, including an alignment
					// change, and the on clip plays otherwise.
					base.GetComponent<AudioSource> ().clip = ((!state.isInRange) ? this.IlsOffClip : this.IlsOnClip);
					base.GetComponent<AudioSource> ().Play ();
				}
			}
			if (state.isInRange) {
				// The label is rebuilt only when range, TO/FROM or alignment changes.
				if (state.isInRange != this.currentIsInRange || this.currentIsTo != state.isTo || currentIsAlignedForLanding != state.isAlignedForLanding) {
					this.label.text = "ILS " + ((!state.isTo) ? "FROM" : "TO") + (state.isAlignedForLanding ? " ALIGN" : string.Empty);
				}
				// Angles are clamped to ±1 before easing, so an HAngle of 3 settles the hLine at 1
				// × 80 = 80 units up.
				this.currentH = Mathf.Lerp (this.currentH, Mathf.Clamp (state.HAngle, -1, 1), Time.deltaTime * 2.0f);
				this.currentV = Mathf.Lerp (this.currentV, Mathf.Clamp (state.VAngle, -1, 1), Time.deltaTime * 2.0f);
				this.hLine.localPosition = Vector3.up * this.currentH * this.hLineMoveAmount;
				this.vLine.localPosition = Vector3.right * this.currentV * this.vLineMoveAmount;
			}

			// These are stored after all comparisons so that the next frame's change checks
			// compare against this frame.
			this.currentIsInRange = state.isInRange;
			this.currentIsTo = state.isTo;
			this.currentIsAlignedForLanding = state.isAlignedForLanding;
		}

		/// <summary>
		/// Asks the navigation manager for its next ILS; this display picks up the new state on
		/// later frames.
		/// </summary>
		public void changeRunway ()
		{
			RW_NavigationManager.instance.NextILS ();
		}
	}
