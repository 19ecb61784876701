/*
 * Shows or hides the line by enabling or disabling its Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarRouteLineView : MonoBehaviour
{
    [SerializeField] private Image m_lineImage;

    public void EnableLine(bool enable)
    {
        m_lineImage.enabled = enable;
    }
}
