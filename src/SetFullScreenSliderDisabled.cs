/*
 * Greys out a slider and its labels on request. Start disables this component, so the empty Update
 * does not run, but SetSliderDisabled can still be called.
 */
using UnityEngine;

public class SetFullScreenSliderDisabled : MonoBehaviour 
{
    public UISlider m_slider;
    public UIButtonColor m_buttonColor;
    public UILabel m_label;
    public UILabel m_label1;
    public UILabel m_label0;
    public UISprite m_background0;
    public UISprite m_thumb;
	
	void Start () 
	{
        this.enabled = false;
	}
	
	public void SetSliderDisabled()
    {
        m_slider.enabled = false;
        m_buttonColor.enabled = false;
        m_label.color = Color.gray;
        m_label1.color = Color.gray;
        m_label0.color = Color.gray;

        // Colour is a struct, so it is copied, given alpha 0.3, and assigned back.
        Color temp = m_background0.color;
        temp.a = 0.3f;
        m_background0.color = temp;

        temp = m_thumb.color;
        temp.a = 0.3f;
        m_thumb.color = temp;
    }
	
	void Update () 
	{
	}
}
