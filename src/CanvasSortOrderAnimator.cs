/*
 * Raises the object's draw order during an animation by forcing override sorting on a Canvas, and
 * adds a temporary Canvas when the object has none.
 */
using UnityEngine;

public class CanvasSortOrderAnimator : UIMonoAnimator
{
   [SerializeField] private int m_targetSortOrder = default;
   private Canvas m_tempCanvasForSorting;




   protected override void OnAnimationStart()
   {
      var comp = gameObject.GetComponent<Canvas>();

      if (comp == null)
      {
         comp = gameObject.AddComponent<Canvas>();
         // Remembered so that the stop hook removes only a Canvas this class added; a Canvas that
         // already existed keeps override sorting after stop.
         m_tempCanvasForSorting = comp;
      }

      comp.overrideSorting = true;
      comp.sortingOrder = m_targetSortOrder;
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (m_tempCanvasForSorting != null)
      {
         Destroy(m_tempCanvasForSorting);
         m_tempCanvasForSorting = null;
      }
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {

   }




   protected override void OnAnimationInvert()
   {

   }
}
