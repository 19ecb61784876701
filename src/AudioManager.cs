/*
 * Plays sound effects, looping effects and music through serialized AudioSources, and keeps their
 * enabled state in step with flags stored in RPlayerSettings. Awake applies the stored master,
 * effects and music settings in that order. Playing on a source that is already busy hands off to
 * CrossFade. CrossFade copies the current clip onto a spare source and fades it out while the new
 * clip fades in, with both fades run by FadeCoroutine over m_fadeTimeSec in unscaled time.
 */
using System;
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private AudioReferences m_audioReferences;

    [SerializeField] private AudioSource m_fxAudioSource = null;
    [SerializeField] private AudioSource m_fxLoopsAudioSource = null;
    [SerializeField] private AudioSource m_musicAudioSource = null;
    /// <summary>
    /// Spare source used only to play out the old clip during a crossfade. Every crossfade reuses
    /// it.
    /// </summary>
    [SerializeField] private AudioSource m_tempForCrossFade = null;
    private WaitForSecondsRealtime m_waitForSeconds = null;

    [SerializeField] private AnimationCurve m_fadeCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

    [SerializeField] private float m_fadeTimeSec = 0.5f;

    public bool isMasterAudioActive { get; private set; }
    public bool isSfxActive { get; private set; }
    public bool isMusicActive { get; private set; }

    public AudioReferences audioReferences
    {
        get
        {
            return m_audioReferences;
        }
    }

    private void Awake()
    {
        // Waits one frame at the target frame rate, in real time; for example, a rate of 60 gives
        // about 0.0167 seconds.
        m_waitForSeconds = new WaitForSecondsRealtime(1.0f / Application.targetFrameRate);

        // Each later call sets the enabled flags of the same sources again, so master off is
        // applied once more at the end to keep every source disabled.
        SetMasterAudioActive(RPlayerSettings.MasterAudioEnabled);
        SetFxActive(RPlayerSettings.Sfx);
        SetMusicActive(RPlayerSettings.MusicEnabled);
        if (!isMasterAudioActive)
        {
            SetMasterAudioActive(false);
        }
    }

    public void SetMasterAudioActive(bool active)
    {
        isMasterAudioActive = active;
        RPlayerSettings.MasterAudioEnabled = active;
        m_fxAudioSource.enabled = active;
        m_fxLoopsAudioSource.enabled = active;
        m_musicAudioSource.enabled = active;
    }

    /// <summary>
    /// Sets the effect sources directly without checking the master flag. Enabling effects while
    /// master is off therefore turns both effect sources back on.
    /// </summary>
    public void SetFxActive(bool active)
    {
        isSfxActive = active;
        m_fxAudioSource.enabled = active;
        RPlayerSettings.Sfx = active;
        m_fxLoopsAudioSource.enabled = active;
    }

    public void SetMusicActive(bool active)
    {
        isMusicActive = active;
        RPlayerSettings.MusicEnabled = active;
        m_musicAudioSource.enabled = active;
    }

    public void PlayFXOneShot(AudioClip clip)
    {
        m_fxAudioSource.PlayOneShot(clip);
    }

    public void PlayFXLoop(AudioClip clip)
    {
        PlayFXLoop(clip, 1.0f);
    }

    public void PlayFXLoop(AudioClip clip, float volume)
    {
        Play(m_fxLoopsAudioSource, clip, volume);
    }

    public void PlayMusic(AudioClip clip)
    {
        PlayMusic(clip, 1.0f);
    }

    public void PlayMusic(AudioClip clip, float volume)
    {
        Play(m_musicAudioSource, clip, volume);
    }

    /// <summary>
    /// When the source is idle, the new clip starts at the source's current volume and the volume
    /// argument is not used. Only a crossfade moves the volume toward it.
    /// </summary>
    private void Play(AudioSource source, AudioClip clip, float volume)
    {
        if (source.isPlaying == false)
        {
            source.clip = clip;
            source.Play();
        }
        else
        {
            CrossFade(source, clip, volume);
        }
    }

    public void StopFX()
    {
        m_fxAudioSource.Stop();
    }

    public void StopFXLoop()
    {
        m_fxLoopsAudioSource.Stop();
    }

    public void StopMusic()
    {
        m_musicAudioSource.Stop();
    }

    public void PauseMusic()
    {
        m_musicAudioSource.Pause();
    }

    public void ResumeMusic()
    {
        m_musicAudioSource.UnPause();
    }

    private void CrossFade(AudioSource source, AudioClip newClip, float targetVolume)
    {
        m_tempForCrossFade.clip = source.clip;
        m_tempForCrossFade.volume = source.volume;
        // Copying the playback time lets the old clip carry on from where it was while it fades
        // out, instead of restarting.
        m_tempForCrossFade.time = source.time;

        m_tempForCrossFade.Play();
        StartCoroutine(FadeCoroutine(m_tempForCrossFade, source.volume, 0.0f));

        source.clip = newClip;
        source.Play();
        StartCoroutine(FadeCoroutine(source, 0.0f, targetVolume));
    }

    private void FadeOutIn(AudioSource source, AudioClip newClip, float targetVolume)
    {
        StartCoroutine(FadeCoroutine(source, source.volume, 0.0f, () =>
        {
            source.clip = newClip;
            source.Play();
            StartCoroutine(FadeCoroutine(source, 0.0f, targetVolume));
        }));
    }

    private IEnumerator FadeCoroutine(AudioSource source, float from, float to, Action OnFadeEnd = null)
    {
        var time = 0.0f;

        // Time advances by unscaled delta, so a time scale of zero does not stall the fade. With
        // 0.5 seconds, after 0.25 seconds the ratio is 0.5, the default ease curve gives 0.5, and
        // a fade from 1 to 0 sets the volume to 0.5.
        while (time < m_fadeTimeSec)
        {
            time += Time.unscaledDeltaTime;

            source.volume = Mathf.Lerp(from, to, m_fadeCurve.Evaluate(time / m_fadeTimeSec));

            yield return m_waitForSeconds;
        }

        // Sets the exact target, because the last loop step may not land exactly on it.
        source.volume = to;

        AppUtils.Raise(OnFadeEnd);
    }
}
