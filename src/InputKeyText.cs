/*
 * Shows and rebinds one saved key on a label. On enable it reads the key code stored under
 * KeyPrefCode. After changeClick, the next held key not on the excluded list is saved under that
 * name, and InputKeys is reloaded.
 */
using System;
using UnityEngine;
public class InputKeyText : MonoBehaviour
{
    public string KeyPrefCode;
    public UILabel LblKey;
    public void OnEnable()
    {
        // Creating an InputKeys instance triggers its static constructor, so the defaults are
        // seeded before the read below.
        new InputKeys();
        LblKey.text = StringExt.Format("[ {0} ]", ((KeyCode)(PlayerPrefs.GetInt(KeyPrefCode, (int)0))).ToString());
    }
    public void Reload()
    {
        OnEnable();
    }
    private bool changing = false;
    public void changeClick()
    {
        LblKey.text = "PRESS...";
        changing = true;
    }
    private void Update()
    {
        if (changing)
        {
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
            {
                // If several allowed keys are held in the same frame, each is written in turn and
                // the last in enum order stays stored.
                if (k != KeyCode.Pause && k != KeyCode.Return && k != KeyCode.Escape && k != KeyCode.Tab && k != KeyCode.UpArrow && k != KeyCode.DownArrow && k != KeyCode.LeftArrow && k != KeyCode.RightArrow && Input.GetKey(k))
                {
                    changing = false;
                    LblKey.text = StringExt.Format("[ {0} ]", k.ToString());
                    PlayerPrefs.SetInt(KeyPrefCode, (int)k);
                    InputKeys.Load();
                }
            }
        }
    }
}
