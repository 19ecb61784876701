/*
 * Moves the object under another Transform while the animation runs, and on stop puts it back
 * under its old parent at its old index.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SetParentAnimator : UIMonoAnimator
{
   [SerializeField] private Transform m_targetTransf = default;
   private Transform m_originalParent;
   private int m_originalSiblingIdx;




   public void Set(RectTransform targetTransf)
   {
      m_targetTransf = targetTransf;
   }




   protected override void OnAnimationStart()
   {
      m_originalParent = transform.parent;
      m_originalSiblingIdx = transform.GetSiblingIndex();
      transform.SetParent(m_targetTransf);
      // In UI, the last sibling is drawn on top of its siblings.
      transform.SetAsLastSibling();
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      // An object that started at the root has no parent to restore, so only its sibling index is
      // set.
      if (m_originalParent != null)
      {
         transform.SetParent(m_originalParent);
      }

      transform.SetSiblingIndex(m_originalSiblingIdx);
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {


   }




   protected override void OnAnimationInvert()
   {


   }
}
