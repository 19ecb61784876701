/// <summary>
/// Changes nothing on screen: every hook is empty, so its only effect is to take up the duration
/// set through Set.
/// </summary>
public class IdleAnimator : UIMonoAnimator
{
   public void Set(float durationInSeconds)
   {
      currentDurationInSecs = durationInSeconds;
   }




   protected override void OnAnimationStart()
   {
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
   }




   protected override void OnAnimationInvert()
   {
   }
}
