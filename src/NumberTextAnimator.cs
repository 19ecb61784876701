/*
 * Base for animators that show a number in a Text. It stores the start, target and current values,
 * swaps the ends on invert and writes the formatted end value on stop, while subclasses compute
 * the value during updates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class NumberTextAnimator<T> : UIMonoAnimator
{
   [SerializeField] protected Text m_text = default;
   protected T m_startingValue;
   protected T m_targetValue;
   protected T m_value;
   protected Func<T, string> FormattingFunc;




   public Text textComponent => m_text;




   private void Awake()
   {
      // Assigned unconditionally, so a function passed to SetFormattingFunc before Awake runs is
      // replaced by the default.
      FormattingFunc = DefaultFormattingFunc;
   }




   public void SetFormattingFunc(Func<T, string> TextFormattingFunc)
   {
      FormattingFunc = TextFormattingFunc;
   }




   public void Set(T startingValue, T targetValue, float duration)
   {
      m_startingValue = startingValue;
      m_targetValue = targetValue;
      currentDurationInSecs = duration;
   }




   /// <summary>
   /// Keeps the current duration.
   /// </summary>
   public void Set(T startingValue, T targetValue)
   {
      m_startingValue = startingValue;
      m_targetValue = targetValue;
   }




   protected override void OnAnimationStart()
   {
      // Only the value is reset; the text changes on the next update or stop.
      m_value = m_startingValue;
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_value = m_startingValue;
      }
      else
      {
         m_value = m_targetValue;
      }

      m_text.text = FormattingFunc(m_value);
   }




   protected override void OnAnimationInvert()
   {
      var tempValue = m_startingValue;
      m_startingValue = m_targetValue;
      m_targetValue = tempValue;
   }




   protected abstract string DefaultFormattingFunc(T value);
}
