/*
 * Interpolates a plain float between two values and reports each new value through the
 * ValueChanged event, so listeners can apply it where they need it. Invert swaps the two ends.
 */
using System;
using UnityEngine;

public class FloatAnimator : UIMonoAnimator
{
   [SerializeField] private float m_startingValue = default;
   private float m_value;
   [SerializeField] private float m_targetValue = 1.0f;




   public event Action<float> ValueChanged;




   public void Set(float startingValue, float targetValue, float duration)
   {
      m_startingValue = startingValue;
      m_targetValue = targetValue;
      currentDurationInSecs = duration;
   }




   protected override void OnAnimationStart()
   {
      // Sets the value without raising ValueChanged; listeners first receive a value on the next
      // update or stop.
      m_value = m_startingValue;
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_value = m_startingValue;

         ValueChanged.InvokeSafe(m_value);
      }
      else
      {
         // Uses the curve's end value, not the target directly: with a curve that ends at 0.8, a
         // run from 0 to 10 stops at 8.
         m_value = Mathf.Lerp(m_startingValue, m_targetValue, normalizedAnimCurve.Evaluate(1.0f));

         ValueChanged.InvokeSafe(m_value);
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      m_value = Mathf.Lerp(m_startingValue, m_targetValue, normalizedProgress);

      ValueChanged.InvokeSafe(m_value);
   }




   protected override void OnAnimationInvert()
   {
      var tempValue = m_startingValue;
      m_startingValue = m_targetValue;
      m_targetValue = tempValue;
   }
}
