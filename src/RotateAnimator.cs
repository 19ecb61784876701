/*
 * Rotates a Transform locally by interpolating Euler angles per component and converting them to a
 * quaternion. Start and stop apply the pose at the animation curve's value for 0 or 1.
 */
using UnityEngine;




public class RotateAnimator : UIMonoAnimator
{
   [SerializeField] private Transform m_targetTransform = default;
   [SerializeField] private Vector3 m_startEulerAngle = default;
   [SerializeField] private Vector3 m_targetEulerAngle = default;
   /// <summary>
   /// Scratch value; setting eulerAngles overwrites all of its components each time.
   /// </summary>
   private Quaternion m_tempRotation = default;




   public void Set(Vector3 startEulerAngle, Vector3 targetEulerAngle, float durationInSeconds)
   {
      m_startEulerAngle = startEulerAngle;
      m_targetEulerAngle = targetEulerAngle;
      currentDurationInSecs = durationInSeconds;
   }








   protected override void OnAnimationStart()
   {
      m_tempRotation.eulerAngles = Vector3.Lerp(m_startEulerAngle, m_targetEulerAngle, normalizedAnimCurve.Evaluate(0));
      m_targetTransform.localRotation = m_tempRotation;
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_tempRotation.eulerAngles = Vector3.Lerp(m_startEulerAngle, m_targetEulerAngle, normalizedAnimCurve.Evaluate(0.0f));
         m_targetTransform.localRotation = m_tempRotation;
      }
      else
      {
         m_tempRotation.eulerAngles = Vector3.Lerp(m_startEulerAngle, m_targetEulerAngle, normalizedAnimCurve.Evaluate(1.0f));
         m_targetTransform.localRotation = m_tempRotation;
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      // The angles are interpolated as plain numbers, so (0,0,0) to (0,0,360) makes a full turn:
      // progress 0.5 gives 180 degrees on z, where a quaternion blend would not move at all.
      m_tempRotation.eulerAngles = Vector3.Lerp(m_startEulerAngle, m_targetEulerAngle, normalizedProgress);
      m_targetTransform.localRotation = m_tempRotation;
   }




   protected override void OnAnimationInvert()
   {
      // Swaps the angle ends so the rotation plays backward.
      var tempEulerAngle = m_startEulerAngle;
      m_startEulerAngle = m_targetEulerAngle;
      m_targetEulerAngle = tempEulerAngle;
   }
}
