/*
 * Assigns Master.blurTexture to this object's UITexture once, in Awake.
 */
using UnityEngine;

public class UseBlurerTexture : MonoBehaviour {
	void Awake(){
		GetComponent<UITexture>().mainTexture = Master.blurTexture;
	}
}
