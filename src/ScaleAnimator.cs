/*
 * Animates a RectTransform's local scale between two vectors; start snaps to the starting scale,
 * and stop snaps to the curve's value at 0 or 1.
 */
using UnityEngine;




[RequireComponent(typeof(RectTransform))]
public class ScaleAnimator : UIMonoAnimator
{
   [SerializeField] private RectTransform m_rectTransf = default;
   [SerializeField] private Vector3 m_startingScale = default;
   [SerializeField] private Vector3 m_targetScale = default;




   /// <summary>
   /// Lets the animated RectTransform be swapped at runtime.
   /// </summary>
   public RectTransform targetRectTransform { get => m_rectTransf; set => m_rectTransf = value; }




   /// <summary>
   /// Keeps the current duration.
   /// </summary>
   public void Set(Vector3 startingScale, Vector3 targetScale)
   {
      m_startingScale = startingScale;
      m_targetScale = targetScale;
   }




   protected override void OnAnimationStart()
   {
      m_rectTransf.localScale = m_startingScale;
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_rectTransf.localScale = (Vector3.Lerp(m_startingScale, m_targetScale, normalizedAnimCurve.Evaluate(0f)));
      }
      else
      {
         // With a curve that ends at 1, this is the target scale.
         m_rectTransf.localScale = (Vector3.Lerp(m_startingScale, m_targetScale, normalizedAnimCurve.Evaluate(1f)));
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      // Vector3.Lerp clamps progress, so any value past 1 holds at the target.
      m_rectTransf.localScale = (Vector3.Lerp(m_startingScale, m_targetScale, normalizedProgress));
   }




   protected override void OnAnimationInvert()
   {
      var tempScale = m_startingScale;
      m_startingScale = m_targetScale;
      m_targetScale = tempScale;
   }
}
