/*
 * Each physics step, copies the parent's world pitch and negated world roll onto this object's
 * local rotation, with yaw set to zero.
 */
using UnityEngine;

public class ArtificialHorizont : MonoBehaviour {
		private void FixedUpdate(){
				transform.localEulerAngles = new Vector3 (transform.parent.eulerAngles.x, 0f, -transform.parent.eulerAngles.z);
		}
}
