/*
 * Draws a projected shadow of the target near the ground. A hidden orthographic child camera
 * renders only layer 8 with a replacement shader into a render texture. A Projector on the same
 * child casts that texture, with a falloff. Start builds the textures, the camera and the
 * projector. LateUpdate runs the shadow only while the active aircraft is below altitude 300: it
 * aims the rig along the sky light, picks the high- or low-resolution texture by altitude,
 * re-renders on an angle change or after a frame interval, and fades the shadow with altitude and
 * a low sun.
 */
using UnityEngine;

public class CharacterShadow : MonoBehaviour
{

   public GameObject target = null;

    /// <summary>
    /// Layers to ignore for the shadow to cast
    /// </summary>
    public LayerMask ignorelayers;

    /// <summary>
    /// Shadow will fade off depending on this texture
    /// </summary>
    public Texture2D FallOff;

    public Material ShaderRef;

    /// <summary>
    /// The distance that our shadow will cast
    /// </summary>
    public float castingDistance = 10;

    /// <summary>
    /// The lightness of the shadow
    /// </summary>
    public float lightness = 0.3f;

    /// <summary>
    /// Higher resolution will give a better shadow that follow character appearance
    /// But will also cost more on perfomance
    /// </summary>
    public int textureSize = 256;

    public float Size = 12;

    private Camera childCamera;
    private RenderTexture shadowmapHD, shadowmapSD;
    private GameObject child;
    private Projector proj;


    protected Vector3 lastAngle = Vector3.zero;

    private int lastFrame = -1;
    private bool needRender = true;

    /// <summary>
    /// Combined into the culling mask as 1 &lt;&lt; 8, so only objects on that layer reach the
    /// shadow map.
    /// </summary>
    static int targetLayer = 8;

    // A material that maps from world shadow coordinates to shadow texture space.
    private Material m_ProjectorMaterial;

    /// <summary>
    /// Created once on first use. HideAndDontSave keeps it out of the hierarchy and unsaved.
    /// </summary>
    private Material projectorMaterial
    {
        get
        {
            if (m_ProjectorMaterial == null)
            {
                m_ProjectorMaterial = new Material(Shader.Find("cyvavan/ShadowProjector"));
                m_ProjectorMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_ProjectorMaterial;
        }
    }

    void Start()
    {

        // Quality index 1 halves the size and index 0 quarters it, so 256 becomes 128 or 64. The
        // low-resolution map is a quarter of that again.
        if(QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex == 1)
        {
            textureSize = textureSize / 2;
        }

        if(QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex == 0)
        {
            textureSize = textureSize / 4;
        }

        // No depth buffer and 16-bit colour.
        shadowmapHD = new RenderTexture(textureSize, textureSize, 0, RenderTextureFormat.RGB565);
        shadowmapHD.wrapMode = TextureWrapMode.Clamp;
        shadowmapHD.isPowerOfTwo = true;


        shadowmapSD = new RenderTexture(textureSize/4, textureSize/4, 0, RenderTextureFormat.RGB565);
        shadowmapSD.wrapMode = TextureWrapMode.Clamp;
        shadowmapSD.isPowerOfTwo = true;


        // Without a target the script disables itself, so LateUpdate never runs and the child rig
        // is not created.
        if (!target)
        {
            Debug.Log("No target assigned! Disabling CharacterShadow script");
            enabled = false;
            return;
        }

        // create our shadow projector's child camera
        child = new GameObject("ChildCamProjector", typeof(Camera), typeof(Projector));

        // setup variable references
        childCamera = child.GetComponent<Camera>();

        // setup camera
        childCamera.clearFlags = CameraClearFlags.SolidColor;
        childCamera.backgroundColor = Color.white;
        childCamera.useOcclusionCulling = false;

        // tell the camera to render using the indicated replacement shader
        childCamera.SetReplacementShader(ShaderRef.shader, string.Empty);

        // set the camera to render only our target object through its layer
        childCamera.cullingMask = 1 << targetLayer;

        childCamera.orthographic = true;
        childCamera.orthographicSize = Size;

        // A disabled camera draws only when LateUpdate calls Render explicitly.
        childCamera.enabled = false;
        childCamera.renderingPath = RenderingPath.UsePlayerSettings;

        // setup projector
        proj = (Projector)child.GetComponent(typeof(Projector));
        proj.orthographic = true;

        proj.ignoreLayers = ignorelayers;
        proj.material = projectorMaterial;
        proj.material.SetTexture("_FalloffTex", FallOff);


        proj.orthographicSize = Size;
        proj.nearClipPlane = 1;
        proj.farClipPlane = castingDistance;

        // setup projector's transform
        
        child.transform.parent = transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.SetActive(false);
        child.SetActive(true);

        // Starts off, and currentState starts at Disable, so the first frame near the ground
        // assigns a texture.
        proj.enabled = false;

        currentState = ShadowState.Disable;

    }

    enum ShadowState
    {
        Disable,
        Low,
        High
    }

    ShadowState currentState = ShadowState.Disable;

    void LateUpdate()
    {
        if (Level.ActiveLevel.ActiveAircraft.Altitude < 300)
        {
            float adept = 1;
            float angleX = Mathf.Abs(TOD_Sky.Instance.Components.Light.transform.eulerAngles.x);

            // When the sun is within 10 degrees of horizontal, the rig uses its parent's
            // orientation instead of the light's, and the shadow fades to 0.4.
            if(angleX < 10 || angleX > 350)
            {
                adept *= 0.4f;
                transform.localEulerAngles = Vector3.zero;
                // Placed 50 units back from the target along the projection direction.
                transform.position = target.transform.position - transform.forward * 50;
            }
            else if (angleX < 20 || angleX > 340)
            {
                float inter = 1;
                if (angleX < 20)
                {
                    // Between 10 and 20 degrees (or 340 and 350), the fade rises linearly from 0.6
                    // to 1. An angle of 15 gives 1 - 5 / 10 * 0.4 = 0.8.
                    inter = 1-(20 - angleX) / 10 * 0.4f;
                }
                else
                {
                    inter = 1 -(angleX - 340f) / 10f * 0.4f;
                }
                
                adept *= inter;
                transform.eulerAngles = TOD_Sky.Instance.Components.Light.transform.eulerAngles;
                transform.position = target.transform.position - transform.forward * 50;
            }
            else
            {
                transform.eulerAngles = TOD_Sky.Instance.Components.Light.transform.eulerAngles;
                transform.position = target.transform.position - transform.forward * 50;
            }

            // Fades out with height: halved at altitude 150 and zero at 300.
            adept *= 1-Level.ActiveLevel.ActiveAircraft.Altitude / 300;

            // Switches to high resolution below 50 and to low above 55. The gap stops a height
            // near 50 from flipping the state every frame, and between 50 and 55 the current state
            // is kept.
            if (Level.ActiveLevel.ActiveAircraft.Altitude < 50 && currentState != ShadowState.High)
            {
                currentState = ShadowState.High;
                childCamera.targetTexture = shadowmapHD;
                proj.material.SetTexture("_ShadowTex", shadowmapHD);
                needRender = true;

            }
            else if (Level.ActiveLevel.ActiveAircraft.Altitude > 55 && currentState != ShadowState.Low)
            {
                currentState = ShadowState.Low;
                childCamera.targetTexture = shadowmapSD;
                proj.material.SetTexture("_ShadowTex", shadowmapSD);
                needRender = true;
            }
            
            // Re-renders when the rig's Euler angles relative to the target change by more than
            // 0.1.
            if (Vector3.Distance(lastAngle, transform.eulerAngles - target.transform.eulerAngles) > 0.1f)
            {
                needRender = true;     
            }else if (Time.frameCount - lastFrame > 10 / (QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex + 1)){
                needRender = true;
            }
            if (needRender)
            {
                // Stores the frame and angle of this render as the baseline for the two checks
                // above.
                lastFrame = Time.frameCount;
                lastAngle = transform.eulerAngles - target.transform.eulerAngles;
                needRender = false;
                childCamera.Render();
                
            }
            
            proj.material.SetFloat("_Fade", adept);
            proj.enabled = true;
        }
        else
        {
            // Above 300 the projector turns off and the state resets, so the next descent
            // reassigns a texture and forces a render.
            proj.enabled = false;
            currentState = ShadowState.Disable;
        }
      
    }
}
