/*
 * Shows a Graphic, drawn with its own copy of its material, only between animation start and stop;
 * from Awake onward it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;




public class HighlightAnimator : UIMonoAnimator
{
   [SerializeField] private Graphic m_graphicToHighlight = default;
   private Material m_highlightMaterial;




   private void Awake()
   {
      // A copy, so this graphic's material is not shared with other graphics that use the same
      // asset.
      m_highlightMaterial = Instantiate(m_graphicToHighlight.material);
      m_graphicToHighlight.material = m_highlightMaterial;
      m_graphicToHighlight.enabled = false;
   }




   protected override void OnAnimationStart()
   {
      m_graphicToHighlight.enabled = true;
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      m_graphicToHighlight.enabled = false;
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {

   }



   protected override void OnAnimationInvert()
   {

   }
}
