/*
 * Fades a CanvasGroup's alpha from a starting to a target value through the animator hooks, and
 * snaps to one end value on stop. Swapping the two alphas inverts the fade.
 */
using UnityEngine;

public class CanvasGroupAnimator : UIMonoAnimator
{
   [SerializeField] private CanvasGroup m_canvasGroup = default;
   [SerializeField] private float m_startingAlpha = default;
   [SerializeField] private float m_targetAlpha = default;
   [SerializeField] private bool m_activateBlocksRaycastOnEndAnimation = true;




   public CanvasGroup canvasGroup
   {
      get => m_canvasGroup;
      set => m_canvasGroup = value;
   }


   /// <summary>
   /// Keeps the current duration and changes only the two alphas.
   /// </summary>
   public void Set(float startingAlpha, float targetAlpha)
   {
      Set(startingAlpha, targetAlpha, currentDurationInSecs);
   }




   public void Set(float startingAlpha, float targetAlpha, float duration)
   {
      m_startingAlpha = startingAlpha;
      m_targetAlpha = targetAlpha;
      currentDurationInSecs = duration;
   }




   protected override void OnAnimationStart()
   {
      m_canvasGroup.alpha = m_startingAlpha;
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_canvasGroup.alpha = m_startingAlpha;
      }
      else
      {
         m_canvasGroup.alpha = m_targetAlpha;
      }

      if (m_activateBlocksRaycastOnEndAnimation)
      {
         // Only a fully transparent group stops catching raycasts: a fade from 1 to 0 ends with
         // blocksRaycasts false, and the inverted run ending at 1 turns it back on.
         m_canvasGroup.blocksRaycasts = m_canvasGroup.alpha > 0.0f;
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      // Mathf.Lerp clamps progress to 0..1, so any value past the end holds at the target alpha.
      m_canvasGroup.alpha = Mathf.Lerp(m_startingAlpha, m_targetAlpha, normalizedProgress);
   }




   protected override void OnAnimationInvert()
   {
      var tempAlpha = m_startingAlpha;
      m_startingAlpha = m_targetAlpha;
      m_targetAlpha = tempAlpha;
   }
}
