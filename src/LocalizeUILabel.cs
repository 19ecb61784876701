/*
 * Sets a label's text from a key at Start. If localization is not yet valid, it first starts
 * loading from "Localization/" and waits for the success event.
 */
using UnityEngine;

public class LocalizeUILabel : MonoBehaviour
{
	public TextLocalized labelToLocalize;
	public string key;

	private void Start()
	{
		if(Localization.instance.IsValid())
		{
			labelToLocalize.text = Localization.Get(key);
		}
		else
		{
			
			Localization.instance.InitializationSuccess += InitSuccess;
			Localization.instance.Initialize("Localization/");
		}
	}

	void InitSuccess ()
	{
		Localization.instance.InitializationSuccess -= InitSuccess;
		if(labelToLocalize != null)
			labelToLocalize.text = Localization.Get(key);
	}
}
