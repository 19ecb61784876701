/*
 * Colors a Graphic by sampling a Gradient at a position that moves from 0 to 1 over the animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradientAnimator : UIMonoAnimator
{
   [SerializeField] private Gradient m_gradient = default;
   [SerializeField] private Graphic m_graphic = default;
   /// <summary>
   /// These are positions on the gradient, not colors; inverting swaps them, so the sweep runs from
   /// 1 back to 0.
   /// </summary>
   private float m_startingValue;
   private float m_targetValue = 1.0f;




   public void Set(Gradient gradient, float duration)
   {
      m_gradient = gradient;
      currentDurationInSecs = duration;
   }




   protected override void OnAnimationStart()
   {
      m_graphic.color = m_gradient.Evaluate(m_startingValue);
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_graphic.color = m_gradient.Evaluate(m_startingValue);
      }
      else
      {
         m_graphic.color = m_gradient.Evaluate(m_targetValue);
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      // At normal progress 0.25 the gradient is sampled at 0.25; after inversion the same progress
      // samples 0.75.
      m_graphic.color = m_gradient.Evaluate(Mathf.Lerp(m_startingValue, m_targetValue, normalizedProgress));
   }




   protected override void OnAnimationInvert()
   {
      var tempValue = m_startingValue;
      m_startingValue = m_targetValue;
      m_targetValue = tempValue;
   }
}
