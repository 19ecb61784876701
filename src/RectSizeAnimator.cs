/*
 * Animates a RectTransform's sizeDelta between two sizes; every Set overload ends up in the
 * four-argument one.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class RectSizeAnimator : UIMonoAnimator
{
   [SerializeField] private RectTransform m_rectTransf = default;
   private Vector2 m_startingSize;
   private Vector2 m_targetSize;




   public void Set(Vector2 targetSize)
   {
      // The start is the sizeDelta at the time of the call, not at animation start, so a size
      // change made in between is overwritten when the animation starts.
      Set(m_rectTransf.sizeDelta, targetSize, currentDurationInSecs);
   }




   public void Set(Vector2 targetSize, float duration)
   {
      Set(m_rectTransf.sizeDelta, targetSize, duration);
   }




   public void Set(Vector2 startingSize, Vector2 targetSize)
   {
      Set(startingSize, targetSize, currentDurationInSecs);
   }




   public void Set(Vector2 startingSize, Vector2 targetSize, float duration)
   {
      m_targetSize = targetSize;
      m_startingSize = startingSize;
      currentDurationInSecs = duration;
   }




   protected override void OnAnimationStart()
   {
      // With stretched anchors, sizeDelta is an offset from the anchor rectangle, not the absolute
      // size.
      m_rectTransf.sizeDelta = m_startingSize;
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_rectTransf.sizeDelta = m_startingSize;
      }
      else
      {
         m_rectTransf.sizeDelta = m_targetSize;
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      // Vector2.Lerp clamps progress, so any value past 1 holds at the target.
      m_rectTransf.sizeDelta = Vector2.Lerp(m_startingSize, m_targetSize, normalizedProgress);
   }




   protected override void OnAnimationInvert()
   {
      var tempSize = m_startingSize;
      m_startingSize = m_targetSize;
      m_targetSize = tempSize;
   }
}
