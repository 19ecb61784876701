/*
 * Hook with an empty default that UIBaseToggle calls with each new selected state.
 */
using UnityEngine;

public class ToggleBehaviour : MonoBehaviour
{
	public virtual void ToggleChange(bool value)
	{
		
	}
}
