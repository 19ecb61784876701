/*
 * Plays a game-over look by blitting through a material, with greyscale and vignetting driven by
 * one value that rises from 0 toward 1 over a set duration. The sweep runs on a persistent shared
 * runner. StopEffect cancels it, and the component stays enabled after it ends so the last look
 * remains.
 */
using System;
using System.Collections;
using CJM;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GameOverCameraEffect : MonoBehaviour
{
    [SerializeField]
    private Material m_material;

    private CoroutineJobRunner m_coroutineRunner;
    private IEnumerator m_coroutine;
    private float m_value;

    public Action onStarted;
    public Action onStopped;
    public Action onEnded;

    void Awake()
    {
        m_coroutineRunner = CoroutineJobManager.Instance.GetDefaultPersistentRunner();
        enabled = false;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        m_material.SetFloat("_GreyscaleValue", m_value);
        m_material.SetFloat("_VignettingValue", m_value);
        Graphics.Blit(source, destination, m_material);
    }

    public void StartEffect(float duration)
    {
        // A zero or negative duration is ignored, which also avoids dividing by it below.
        if (duration <= 0)
        {
            return;
        }
        enabled = true;
        if (m_coroutine != null)
        {
            m_coroutineRunner.StopCoroutine(m_coroutine);
        }
        m_coroutine = Coroutine(duration);
        m_coroutineRunner.StartCoroutine(m_coroutine);
    }

    public void StopEffect()
    {
        if (m_coroutine != null)
        {
            m_coroutineRunner.StopCoroutine(m_coroutine);
            m_coroutine = null;
            onStopped.InvokeSafe();
        }
        enabled = false;
    }

    private IEnumerator Coroutine(float duration)
    {
        onStarted.InvokeSafe();
        float time = 0;
        while (time <= duration)
        {
            // The value is set before time advances, so it can end just below 1; e.g. duration 1
            // with 0.3 s frames gives 0, 0.3, 0.6, 0.9.
            m_value = time / duration;
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        m_coroutine = null;
        onEnded.InvokeSafe();
    }
}
