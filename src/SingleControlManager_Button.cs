/*
 * Toggle-style control that shows a Checkmark child in place of its Background child while
 * pressed. A press plays an attached AudioSource and sets Checked to the press state; Checked
 * sends OnSwitch only when its value changes. Alpha and evidence both tint the two widgets.
 */
using UnityEngine;

public class SingleControlManager_Button : SingleControlManager
{

    private UIWidget backgroundWidget;
    private UIWidget checkmarkWidget;

    private bool _checked;

    public bool startChecked;

    private void RevealWidget()
    {
        backgroundWidget = transform.Find("Background").GetComponent<UIWidget>();
        checkmarkWidget = transform.Find("Checkmark").GetComponent<UIWidget>();

    }
    /// <summary>
    /// Widgets are found and Checked applied before base.Awake, because SetupShowState calls
    /// setAlpha on them.
    /// </summary>
    protected override void Awake()
    {
        RevealWidget();
        Checked = startChecked;
        base.Awake();
    }

    public bool Checked
    {
        get
        {
            return _checked;
        }
        set
        {
            // Looks the widgets up on demand in case the setter runs before Awake.
            if (backgroundWidget == null)
            {
                RevealWidget();
            }
            backgroundWidget.gameObject.SetActive(!value);
            checkmarkWidget.gameObject.SetActive(value);
            if(_checked != value)
            {
                SendMessage("OnSwitch", value,SendMessageOptions.DontRequireReceiver);
            }
            _checked = value;
        }
    }

    public override void setAlpha(float alpha)
    {
        Color c = new Color(1, 1, 1, alpha);
        backgroundWidget.color = c;
        checkmarkWidget.color = c;

    }
    public override void setEvidence(float evidence, string verb)
    {
        // Evidence tints both widgets from red at 0 toward white at 1, at full opacity.
        Color c = new Color(1, evidence, evidence, 1);
        backgroundWidget.color = c;
        checkmarkWidget.color = c;
    }

    public override void OnPress(bool isPressed)
    {
        if (isPressed && GetComponent<AudioSource>())
        {
            GetComponent<AudioSource>().Play();
        }
        Checked = isPressed;
        base.OnPress(isPressed);
    }
}
