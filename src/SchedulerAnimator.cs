/*
 * Runs a whole UIMonoAnimatorScheduler as one animation: start restarts the scheduler forward or
 * in reverse, and stop stops all of its animations.
 */
using UnityEngine;

public class SchedulerAnimator : UIMonoAnimator
{
   [SerializeField] private UIMonoAnimatorScheduler m_animation = default;
   [SerializeField] private bool m_resetToBeginningOverride = default;




   public UIMonoAnimatorScheduler animScheduler
   {
      get => m_animation;
      set => m_animation = value;
   }




   protected override void OnAnimationStart()
   {
      // Stops the scheduler's animations with reset before starting them again.
      m_animation.StopAllAnimations(true);

      if (m_isInverted)
      {
         m_animation.StartAnimationsInReverse();
      }
      else
      {
         m_animation.StartAnimations();
      }
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      // If either flag is true, the stop is a reset.
      m_animation.StopAllAnimations(m_resetToBeginningOverride || resetToBeginning);
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {

   }




   protected override void OnAnimationInvert()
   {

   }
}
