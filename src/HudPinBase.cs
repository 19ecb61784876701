/*
 * Common pin fields; subclasses copy their target's distance into Distance.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudPinBase : MonoBehaviour
{

	public GameObject Main;
	public CanvasGroup canvasGroup;
	[System.NonSerialized]
	public float Distance;

}
