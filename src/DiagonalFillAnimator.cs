/*
 * Animates a fill amount and a glow on this image's own copy of a material. StartFillAnimation
 * enables the component, and Update then eases the fill from its current value to the target along
 * one curve while it samples the glow from another. Once the elapsed time reaches the duration,
 * the component disables itself, and OnDisable then sets the glow to zero.
 */
using UnityEngine;
using UnityEngine.UI;




public class DiagonalFillAnimator : MonoBehaviour
{
   [SerializeField] private Image m_targetImage = default;
   [SerializeField] private Material m_diagonalFillMaterial = default;
   [SerializeField] private AnimationCurve m_fillAnimationCurve = default;
   [SerializeField] private AnimationCurve m_glowAnimationCurve = default;
   [SerializeField] private float m_animationDuration = default;
   private float m_currentFillAmount;
   private float m_startingFillAmount;
   private float m_targetFillAmount;
   private float m_currentAnimationTime;
   private int m_fillAmountID;
   private int m_glowAmountID;




   public float currentAmount => m_currentFillAmount;




   private void Awake()
   {
      // Starts idle; Update runs only after StartFillAnimation enables the component.
      enabled = false;
      // A private copy, so setting shader floats does not change other images that share the
      // asset.
      m_diagonalFillMaterial = Instantiate(m_diagonalFillMaterial);
      m_targetImage.material = m_diagonalFillMaterial;
      m_fillAmountID = Shader.PropertyToID("_FillAmount");
      m_glowAmountID = Shader.PropertyToID("_GlowAmount");
   }




   public void SetCurrentFillAmount(float currentFillAmount)
   {
      m_currentFillAmount = currentFillAmount;
      m_diagonalFillMaterial.SetFloat(m_fillAmountID, currentFillAmount);
   }




   public void StartFillAnimation(float targetFillAmount)
   {
      // Starts from the amount currently shown, so a call during a running fill continues from
      // where the fill is.
      m_startingFillAmount = m_currentFillAmount;
      m_targetFillAmount = targetFillAmount;
      m_currentAnimationTime = 0.0f;
      enabled = true;
   }




   private void OnDisable()
   {
      m_diagonalFillMaterial.SetFloat(m_glowAmountID, 0.0f);
   }




   private void Update()
   {
      m_diagonalFillMaterial.SetFloat(m_glowAmountID, m_glowAnimationCurve.Evaluate(m_currentAnimationTime / m_animationDuration));

      m_currentFillAmount = Mathf.Lerp(m_startingFillAmount, m_targetFillAmount, m_fillAnimationCurve.Evaluate(m_currentAnimationTime / m_animationDuration));
      m_diagonalFillMaterial.SetFloat(m_fillAmountID, m_currentFillAmount);

      m_currentAnimationTime += Time.smoothDeltaTime;

      enabled = m_currentAnimationTime < m_animationDuration;
   }
}
