/*
 * Shows an interpolated integer in the text; for example, 0 to 10 at progress 0.34 gives 3.4,
 * which rounds to 3.
 */
using UnityEngine;

public class IntTextAnimator : NumberTextAnimator<int>
{
   protected override string DefaultFormattingFunc(int value)
   {
      return value.ToString();
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      m_value = Mathf.RoundToInt(Mathf.Lerp(m_startingValue, m_targetValue, normalizedProgress));
      m_text.text = FormattingFunc(m_value);
   }
}
