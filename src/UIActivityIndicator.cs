/*
 * Moves itself last among its siblings before appearing, starts its animator once shown and stops
 * it when disappearing.
 */
using UnityEngine;

public class UIActivityIndicator : UIContent {

	[SerializeField] UIMonoAnimator m_animator;

	protected override void ContentWillAppear() {
		transform.SetAsLastSibling ();
	}

	protected override void ContentDidAppear() {
		m_animator.StartAnimation ();
	}

	protected override void ContentWillDisappear() {
		m_animator.StopAnimation (true);
	}
}
