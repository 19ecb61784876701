/*
 * Lights a row of star images to show a count, dimming the rest and toggling their shadows. It can
 * also play per-star animations for the stars gained or lost since the last call, using
 * m_currStars to hold the previous count.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarsView : MonoBehaviour
{
    [SerializeField]
    private Image[] m_Stars = null;

    [SerializeField]
    private UIMonoAnimatorScheduler[] m_starsAnimations;

    /// <summary>
    /// Store stars state to update animations when set
    /// </summary>
    private int m_currStars;

    [SerializeField]
    private Color OnColor = Color.white;

    [SerializeField]
    private Color OffColor = new Color(1f, 1f, 1f, 0.4f);

    public void SetStars(float normalizedValue)
    {
        // Floors the value, so 0.7 with five stars lights 3. The int overload then clamps the
        // result.
        int stars = Mathf.FloorToInt(normalizedValue * m_Stars.Length);
        SetStars(stars);
    }

    public void SetStars( int value)
    {
        m_currStars = Mathf.Clamp(value, 0, m_Stars.Length);

        int i = 0; 
        for(; i < m_currStars; i++)
        {
            m_Stars[i].color = OnColor;

            var shadow = m_Stars[i].GetComponent<Shadow>();
            if (shadow != null)
            {
                shadow.enabled = true;
            }
        }

        // Continues from where the lit loop stopped, so each star is set exactly once.
        for (; i < m_Stars.Length; i++)
        {
            m_Stars[i].color = OffColor;

            var shadow = m_Stars[i].GetComponent<Shadow>();
            if (shadow != null)
            {
                shadow.enabled = false;
            }
        }
    }

    public void SetStarsAnimated(int value)
    {
        // Read before SetStars overwrites it. Going from 2 to 4 plays forward animations 2 and 3.
        // Going from 4 to 1 plays reverse animations 3, 2 and 1, highest first.
        int lastValue = m_currStars;
        var delta = value - lastValue;

        SetStars(value);

        if (delta > 0)
        {
            for(int i = lastValue; i < value && i < m_Stars.Length; i++)
            {
                m_starsAnimations[i].StartAnimations();
            }
        }else if (delta < 0)
        {
            for (int i = Mathf.Min(lastValue, m_starsAnimations.Length) - 1; i >= value && i >= 0; i--)
            {
                m_starsAnimations[i].StartAnimationsInReverse();
            }
        }
    }
}
