/*
 * Fades a Graphic's alpha between two values while keeping its RGB, working on a cached copy of
 * the color. Stop snaps to the animation curve's value at 0 or 1, while updates use the progress
 * passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicFadeAnimator : UIMonoAnimator
{
   [SerializeField] private Graphic m_graphic = default;
   [SerializeField] private float m_startingAlpha = default;
   [SerializeField] private float m_targetAlpha = default;
   /// <summary>
   /// Holds the graphic's color as read at start and rewrites only its alpha, so RGB changes made
   /// to the graphic during the run are overwritten.
   /// </summary>
   private Color m_tempColor;




   public void Set(float startingAlpha, float targetAlpha, float duration)
   {
      m_startingAlpha = startingAlpha;
      m_targetAlpha = targetAlpha;
      currentDurationInSecs = duration;
   }




   protected override void OnAnimationStart()
   {
      m_tempColor = m_graphic.color;
      m_tempColor.a = Mathf.Lerp(m_startingAlpha, m_targetAlpha, normalizedAnimCurve.Evaluate(0));
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_tempColor.a = Mathf.Lerp(m_startingAlpha, m_targetAlpha, normalizedAnimCurve.Evaluate(0));
         m_graphic.color = m_tempColor;
      }
      else
      {
         // With a curve that ends at 1 this is the target alpha; a curve that ends elsewhere lands
         // proportionally between the two alphas.
         m_tempColor.a = Mathf.Lerp(m_startingAlpha, m_targetAlpha, normalizedAnimCurve.Evaluate(1));
         m_graphic.color = m_tempColor;
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      m_tempColor.a = Mathf.Lerp(m_startingAlpha, m_targetAlpha, normalizedProgress);
      m_graphic.color = m_tempColor;
   }




   protected override void OnAnimationInvert()
   {
      var tempAlpha = m_startingAlpha;
      m_startingAlpha = m_targetAlpha;
      m_targetAlpha = tempAlpha;
   }
}
