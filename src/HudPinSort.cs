/*
 * While enabled, every two seconds (the first run happens at once) sorts the child HudPinBase
 * components by ascending Distance and sets their sibling indices so the nearest pin comes first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HudPinSort : MonoBehaviour
{
	private void OnEnable()
	{
		base.InvokeRepeating("Sort", 0f, 2f);
	}

	private void OnDisable()
	{
		base.CancelInvoke();
	}

	public void Sort()
	{
		List<HudPinBase> toList = this.GetComponentsInChildren<HudPinBase>().ToList<HudPinBase>();
		toList = (from a in toList
					 orderby a.Distance
					 select a).ToList<HudPinBase>();
		for (int i = 0; i < toList.Count; i++)
		{
			toList[i].transform.SetSiblingIndex(i);
		}
	}
}
