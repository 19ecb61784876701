/*
 * Renders a full-screen fade by blitting through a material whose _Value comes from an animation
 * curve sampled at a 0..1 fade time. FadeIn and FadeOut run a coroutine on a persistent shared
 * runner that sweeps the time over real seconds. A new call stops any running fade first, and the
 * state and callbacks are updated at each start and end. The component is enabled only while a
 * blit is needed, so OnRenderImage costs nothing once fully faded in.
 */
using System;
using System.Collections;
using CJM;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FadeCameraEffect : MonoBehaviour
{
    /// <summary>
    /// FADED_IN means the fade time is 0; FADED_OUT means it is 1.
    /// </summary>
    public enum State
    {
        FADED_IN,
        FADED_OUT,
        FADING_IN,
        FADING_OUT
    }

    [SerializeField]
    private Material m_material;
    [SerializeField]
    private AnimationCurve m_fadeOutAnimationCurve;
    /// <summary>
    /// Curve input: 0 is fully visible and 1 is fully faded out.
    /// </summary>
    private float m_fadeAnimationTime;
    private State m_state = State.FADED_IN;

    /// <summary>
    /// Coroutines run on this external runner rather than on this component, so disabling the
    /// component does not stop them.
    /// </summary>
    private CoroutineJobRunner m_coroutineRunner;
    private IEnumerator m_coroutine;

    public Action onFadeInStarted;
    public Action onFadeInEnded;
    public Action onFadeOutStarted;
    public Action onFadeOutEnded;

    public State state
    {
        get { return m_state; }
    }

    void Awake()
    {
        m_coroutineRunner = CoroutineJobManager.Instance.GetDefaultPersistentRunner();
        enabled = false;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        m_material.SetFloat("_Value", m_fadeOutAnimationCurve.Evaluate(m_fadeAnimationTime));
        Graphics.Blit(source, destination, m_material);
    }

    public void Dispose()
    {
        if (m_coroutine != null)
        {
            m_coroutineRunner.StopCoroutine(m_coroutine);
        }
    }

    /// <summary>
    /// A new fade always starts from its own start value, so cutting off a FadeOut halfway makes
    /// the time jump back to 1.
    /// </summary>
    public void FadeIn(float fadeTime)
    {
        enabled = true;
        if (m_coroutine != null)
        {
            m_coroutineRunner.StopCoroutine(m_coroutine);
        }
        m_coroutine = FadeInCoroutine(fadeTime);
        m_coroutineRunner.StartCoroutine(m_coroutine);
    }

    public void FadeOut(float fadeTime)
    {
        enabled = true;
        if (m_coroutine != null)
        {
            m_coroutineRunner.StopCoroutine(m_coroutine);
        }
        m_coroutine = FadeOutCoroutine(fadeTime);
        m_coroutineRunner.StartCoroutine(m_coroutine);
    }

    /// <summary>
    /// Snaps to fully visible and turns off the blit.
    /// </summary>
    public void FadeInImmediately()
    {
        enabled = true;
        m_fadeAnimationTime = 0;
        m_state = State.FADED_IN;
        enabled = false;
        if (m_coroutine != null)
        {
            m_coroutineRunner.StopCoroutine(m_coroutine);
            m_coroutine = null;
        }
    }

    /// <summary>
    /// Leaves the component enabled so the faded-out image keeps rendering.
    /// </summary>
    public void FadeOutImmediately()
    {
        enabled = true;
        m_fadeAnimationTime = 1;
        m_state = State.FADED_OUT;
        if (m_coroutine != null)
        {
            m_coroutineRunner.StopCoroutine(m_coroutine);
            m_coroutine = null;
        }
    }

    private IEnumerator FadeInCoroutine(float fadeTime)
    {
        m_state = State.FADING_IN;
        AppUtils.Raise(onFadeInStarted);
        float startAnimationTime = 1;
        float endAnimationTime = 0;
        float startTime = Time.time;
        float endTime = startTime + fadeTime;
        while (Time.time <= endTime)
        {
            // Time.time follows scaled time. E.g. fadeTime 2, 0.5 s in: InverseLerp gives 0.25 and
            // the fade time becomes 0.75.
            float animationTime = Mathf.InverseLerp(startTime, endTime, Time.time);
            m_fadeAnimationTime = Mathf.Lerp(startAnimationTime, endAnimationTime, animationTime);
            yield return new WaitForEndOfFrame();
        }
        m_fadeAnimationTime = endAnimationTime;
        m_state = State.FADED_IN;
        onFadeInEnded.InvokeSafe();
        // Disabling here stops the blit once the view is clear; a finished FadeOut stays enabled
        // to keep the screen faded.
        enabled = false;
    }

    private IEnumerator FadeOutCoroutine(float fadeTime)
    {
        m_state = State.FADING_OUT;
        onFadeOutStarted.InvokeSafe();
        float startAnimationTime = 0;
        float endAnimationTime = 1;
        float startTime = Time.time;
        float endTime = startTime + fadeTime;
        while (Time.time <= endTime)
        {
            float currentTime = Time.time;
            float animationTime = Mathf.InverseLerp(startTime, endTime, Time.time);
            m_fadeAnimationTime = Mathf.Lerp(startAnimationTime, endAnimationTime, animationTime);
            yield return new WaitForEndOfFrame();
        }
        m_fadeAnimationTime = endAnimationTime;
        m_state = State.FADED_OUT;
        onFadeOutEnded.InvokeSafe();
    }
}
