/*
 * Drives a shader fade with a progress float and a low-resolution mask texture in which random
 * cells turn green frame by frame, both set on the graphic's rendering material. Start clears the
 * mask, each update marks more cells and uploads them, and stop writes the final progress and puts
 * a plain white texture in place of the mask.
 */
using UnityEngine;
using UnityEngine.UI;




public class RadialClusterizedFadeAnimator : UIMonoAnimator
{
   [SerializeField] private Graphic m_graphicToAnimate = default;
   [SerializeField] private int m_clusterWidth = 10;
   [SerializeField] private int m_clusterHeight = 10;
   private Texture2D m_progressTexture;
   private Color32[] m_clearColors;
   private Color32[] m_progressColors;
   private int m_randomsPerFrame;
   private int m_animProgressShaderNameID;
   private int m_progressTextureShaderNameID;
   private float m_startingProgress;
   private float m_targetProgress = 1.0f;




   /// <summary>
   /// Private, so the class cannot be created with new from outside it.
   /// </summary>
   private RadialClusterizedFadeAnimator()
   {
   }




   /// <summary>
   /// Cell count and cells per frame are fixed here, from the duration and frame time at
   /// Awake. For example, 100 cells over 1 s at 0.02 s per frame gives 50 frames, so 2 cells
   /// per frame.
   /// </summary>
   private void Awake()
   {
      m_animProgressShaderNameID = Shader.PropertyToID("_AnimationProgress");
      m_progressTextureShaderNameID = Shader.PropertyToID("_ProgressTexture");

      m_progressTexture = new Texture2D(m_clusterWidth, m_clusterHeight);
      // Point filtering keeps each cell a hard-edged block when it is sampled.
      m_progressTexture.filterMode = FilterMode.Point;
      m_clearColors = new Color32[m_progressTexture.width * m_progressTexture.height];
      m_progressColors = new Color32[m_progressTexture.width * m_progressTexture.height];
      var frames = Mathf.Max(1 , currentDurationInSecs / Time.deltaTime);
      // The cast truncates: 100 cells over 30 frames gives 3.33, so 3 cells per frame, and the
      // count never drops below 1.
      m_randomsPerFrame = (int) Mathf.Max(1, m_progressColors.Length / frames);
   }




   protected override void OnAnimationStart()
   {
      // A fresh array is all zero, which drops the cells marked in the last run.
      m_progressColors = new Color32[m_progressColors.Length];
      m_progressTexture.SetPixels32(m_clearColors);
      // Apply uploads the pixel changes to the GPU copy of the texture.
      m_progressTexture.Apply();
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      if (resetToBeginning)
      {
         m_graphicToAnimate.materialForRendering.SetFloat(m_animProgressShaderNameID, m_startingProgress);
      }
      else
      {
         m_graphicToAnimate.materialForRendering.SetFloat(m_animProgressShaderNameID, m_targetProgress);
      }

      m_graphicToAnimate.materialForRendering.SetTexture(m_progressTextureShaderNameID, Texture2D.whiteTexture);
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
      GenerateRandomicProgressTexture();
      m_graphicToAnimate.materialForRendering.SetFloat(m_animProgressShaderNameID, normalizedProgress);
      m_graphicToAnimate.materialForRendering.SetTexture(m_progressTextureShaderNameID, m_progressTexture);
   }




   protected override void OnAnimationInvert()
   {
      var tempProgress = m_startingProgress;
      m_startingProgress = m_targetProgress;
      m_targetProgress = tempProgress;
   }




   private void GenerateRandomicProgressTexture()
   {
      for (int i = 0; i < m_randomsPerFrame; i++)
      {
         // Random.Range with ints excludes the upper bound, so each index stays in range; a cell
         // can be picked again, so fewer than m_randomsPerFrame new cells may turn green in a
         // frame.
         m_progressColors[Random.Range(0, m_progressColors.Length)] = Color.green;
      }
      m_progressTexture.SetPixels32(m_progressColors);
      m_progressTexture.Apply();
   }
}
