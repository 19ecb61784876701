/*
 * Fades the emission of a required material, and of an optional second one, between black and a
 * night colour over about one second whenever the sky's night state changes.
 */
using UnityEngine;

public class Material_SelfIllimination : MonoBehaviour
{

    [Header("Primo Materiale Obligatorio")]
    public Material TargetMaterial;
    [Header("Secondo Materiale Opzionale")]
    public Material SecondMaterial;
    private bool isNight;
    private float emission;

    public Color NightColor = new Color(1, 0.3f, 0);
    public Color SecondNightColor = new Color(1, 0.3f, 0);
    // Use this for initialization
    void Start()
    {
        TargetMaterial.SetColor("_EmissionColor", Color.black);
        // The flag starts opposite to the sky so the first Update runs the fade: at night the
        // emission ramps up from zero, and by day it settles on the first frame.
        isNight = !TOD_Sky.Instance.IsNight;
        emission = 0;
    }

    // Update is called once per frame
    void Update()
    {
        
        if (TOD_Sky.Instance.IsNight != isNight)
        {
            if (TOD_Sky.Instance.IsNight)
            {
                emission = Mathf.Clamp01(emission + Time.deltaTime);
                // isNight flips only when the fade finishes, so the fade keeps running on each
                // frame until then.
                if (emission == 1)
                    isNight = true;
            }
            else
            {
                emission = Mathf.Clamp01(emission - Time.deltaTime);
                if (emission == 0)
                    isNight = false;

            }
            TargetMaterial.SetColor("_EmissionColor", Color.Lerp(Color.black, NightColor, emission));
            if (SecondMaterial)
                SecondMaterial.SetColor("_EmissionColor", Color.Lerp(Color.black, SecondNightColor, emission));

        }
    }
}
