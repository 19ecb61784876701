/*
 * Writes a float interpolated between start and target into the text on each update, shown by
 * default through the format item {0:N1}.
 */
using UnityEngine;

public class FloatTextAnimator : NumberTextAnimator<float>
{
   private const string DEFAULT_FORMAT = "{0:N1}";




   protected override string DefaultFormattingFunc(float value)
   {
      return StringExt.Format(DEFAULT_FORMAT, value);
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      m_value = Mathf.Lerp(m_startingValue, m_targetValue, normalizedProgress);
      m_text.text = FormattingFunc(m_value);
   }
}
