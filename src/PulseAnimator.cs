/*
 * Scales a RectTransform from its scale at start, up by a fixed x/y offset; stop then leaves it at
 * either end.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class PulseAnimator : UIMonoAnimator
{
   [SerializeField] private RectTransform m_rectTransform = default;
   [SerializeField] private Vector2 m_pulseOffset = default;
   private Vector3 m_startingScale;
   private Vector3 m_targetScale;




   protected override void OnAnimationStart()
   {
      m_startingScale = m_rectTransform.localScale;
      // Measured from the scale at start: (1,1,1) with offset (0.2,0.2) targets (1.2,1.2,1), and z
      // is never offset.
      m_targetScale = m_startingScale + new Vector3(m_pulseOffset.x, m_pulseOffset.y);
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_rectTransform.localScale = m_startingScale;
      }
      else
      {
         m_rectTransform.localScale = m_targetScale;
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      m_rectTransform.localScale = Vector3.Lerp(m_startingScale, m_targetScale, normalizedProgress);
   }




   protected override void OnAnimationInvert()
   {
      var tempValue = m_startingScale;
      m_startingScale = m_targetScale;
      m_targetScale = tempValue;
   }




   /// <summary>
   /// Unity calls Reset from the editor; it restores the scale captured at the last animation
   /// start.
   /// </summary>
   private void Reset()
   {
      m_rectTransform.localScale = m_startingScale;
   }
}
