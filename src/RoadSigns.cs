/*
 * Keeps a static instance and, on Awake, makes two hidden copies of the stop-sign prefab with
 * their alpha set to 0. Other code positions the copies through the leftStopSignal and
 * rightStopSignal getters. SignalFade steps one shared alpha toward a target in a coroutine,
 * showing both signs while fading in and hiding them once alpha reaches 0.
 */
using UnityEngine;
using System.Collections;

public class RoadSigns : MonoBehaviour
{
    public static RoadSigns instance;

    public GameObject m_stopSignal;

    private GameObject m_leftStopSignal;
    private Material m_leftStopSignalMat;
    private Renderer m_leftStopSignalRenderer;
    private GameObject m_rightStopSignal;
    private Material m_rightStopSignalMat;
    private Renderer m_rightStopSignalRenderer;

    private int m_shaderAlphaFactorId;

    private float m_currentAlphaFactor;
    private float m_targetAlphaFactor;
    private float m_alphaIncFactor = 0.05f;

    public GameObject leftStopSignal
    {
        get
        {
            return m_leftStopSignal;
        }
    }

    public GameObject rightStopSignal
    {
        get
        {
            return m_rightStopSignal;
        }
    }


    void Awake()
    {
        instance = this;

        // The shader property ID is cached once so each fade step can set alpha by ID.
        m_shaderAlphaFactorId = Shader.PropertyToID("_AlphaFactor");

        // Instantiate left stop sign
        if (m_leftStopSignal == null)
            m_leftStopSignal = Instantiate(m_stopSignal);
       
        m_leftStopSignalRenderer = m_leftStopSignal.GetComponent<Renderer>();
        // Renderer.material gives each sign its own material instance, so these alpha changes
        // don't touch the prefab's shared material.
        m_leftStopSignalMat      = m_leftStopSignalRenderer.material;

        m_leftStopSignalRenderer.enabled = false;
        m_leftStopSignalMat.SetFloat(m_shaderAlphaFactorId, 0);


        // Instantiate right stop sign
        if (m_rightStopSignal == null)
            m_rightStopSignal = Instantiate(m_stopSignal);

        m_rightStopSignalRenderer = m_rightStopSignal.GetComponent<Renderer>();
        m_rightStopSignalRenderer.enabled = false;

        m_rightStopSignalMat = m_rightStopSignalRenderer.material;
        m_rightStopSignalMat.SetFloat(m_shaderAlphaFactorId, 0);
    }

    void Update()
    {
        
    }

    public void SignalFade(float targetAlphaFactor)
    {
        m_targetAlphaFactor = targetAlphaFactor;

        // Each call starts another coroutine without stopping earlier ones. Every running fade
        // reads the same current and target fields, so a new target also steers any fade still in
        // progress.
        StartCoroutine(SignalFade());
    }

    IEnumerator SignalFade()
    {
        while (m_currentAlphaFactor < m_targetAlphaFactor)
        {
            // Steps of 0.05 per frame take about 20 frames from 0 to 1; clamping keeps alpha
            // within 0 to 1.
            m_currentAlphaFactor += m_alphaIncFactor;
            m_currentAlphaFactor = Mathf.Clamp01(m_currentAlphaFactor);

            m_leftStopSignalMat.SetFloat(m_shaderAlphaFactorId, m_currentAlphaFactor);
            m_rightStopSignalMat.SetFloat(m_shaderAlphaFactorId, m_currentAlphaFactor);

            // Renderers are switched on only while fading in; a fade-out leaves them visible until
            // the check below.
            m_leftStopSignalRenderer.enabled  = true;
            m_rightStopSignalRenderer.enabled = true;

            yield return new WaitForEndOfFrame();
        }

        while (m_currentAlphaFactor > m_targetAlphaFactor)
        {
            m_currentAlphaFactor -= m_alphaIncFactor;
            m_currentAlphaFactor = Mathf.Clamp01(m_currentAlphaFactor);

            m_leftStopSignalMat.SetFloat(m_shaderAlphaFactorId, m_currentAlphaFactor);
            m_rightStopSignalMat.SetFloat(m_shaderAlphaFactorId, m_currentAlphaFactor);

            yield return new WaitForEndOfFrame();
        }

        // The signs are hidden only once alpha reaches 0, so a fade to an intermediate target
        // leaves them shown.
        if (m_currentAlphaFactor <= 0)
        {
            m_leftStopSignalRenderer.enabled  = false;
            m_rightStopSignalRenderer.enabled = false;
        }
        yield break;
    }
}
