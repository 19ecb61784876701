/*
 * Drives an Image's fillAmount from a value that may exceed 1 and shows only its fractional part,
 * so a run from 0 to 3 sweeps the image three times. Stop snaps exactly to the start or the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;




public class ImageFillAmountAnimator : UIMonoAnimator
{
   private const float VALUE_TOLERANCE = 0.001f;
   [SerializeField] private Image m_targetImage = default;
   [SerializeField] private float m_startingAmount = default;
   [SerializeField] private float m_targetAmount = default;
   private float m_currentAmount;
   private float m_tempTarget;




   public Image image => m_targetImage;
   public float currentAmount => m_currentAmount;




   /// <summary>
   /// Keeps the current duration.
   /// </summary>
   public void Set(float startingAmount, float targetAmount)
   {
      m_startingAmount = startingAmount;
      m_targetAmount = targetAmount;
   }




   public void Set(float startingAmount, float targetAmount, float durationInSecs)
   {
      m_startingAmount = startingAmount;
      m_targetAmount = targetAmount;
      currentDurationInSecs = durationInSecs;
   }




   public void SetCurrentFillAmount(float value)
   {
      m_currentAmount = value;
      // This is the remainder, so 2.5 shows as 0.5.
      var reminder = value % 1.0f;

      // A whole positive value such as 2.0 leaves a remainder of 0 but shows as full; 0 itself and
      // whole negative values stay empty.
      if (Mathf.Abs(reminder) < VALUE_TOLERANCE && value > VALUE_TOLERANCE)
      {
         reminder = 1.0f;
      }

      m_targetImage.fillAmount = reminder;
   }




   /// <summary>
   /// Nothing is applied at start; the image keeps its fill until the first update.
   /// </summary>
   protected override void OnAnimationStart()
   {

   }




   protected override void OnAnimationStop(bool reset)
   {
      if (reset)
      {
         SetCurrentFillAmount(Mathf.Lerp(m_startingAmount, m_targetAmount, 0.0f));
      }
      else
      {
         SetCurrentFillAmount(Mathf.Lerp(m_startingAmount, m_targetAmount, 1.0f));
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      SetCurrentFillAmount(Mathf.Lerp(m_startingAmount, m_targetAmount, normalizedProgress));
   }




   protected override void OnAnimationInvert()
   {
      var tempAmount = m_startingAmount;
      m_startingAmount = m_targetAmount;
      m_targetAmount = tempAmount;
   }
}
