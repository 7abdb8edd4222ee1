/*
 * Keeps a persistent pool of AudioSource components on one object, two for background music and
 * thirty for effects, all created once in Awake along with an AudioListener. Play calls take the
 * first idle source from the chosen pool, set its clip, loop flag and volume, and record the clip
 * in an AudioSourceClip wrapper. Lookup, stop, volume and fade methods later find a source by that
 * recorded clip, searching the music pool before the effect pool. The recorded clip stays set
 * after playback ends until a stop method clears it, so lookups can still match finished sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoSingletonNoCreate<AudioManager>
{
    /// <summary>
    /// Pairs a pooled source with the clip last assigned through this manager and an optional
    /// finish callback; clip is the key every lookup matches on, and it stays set after playback
    /// ends.
    /// </summary>
    private class AudioSourceClip
    {
        public AudioSource src;
        public AudioClip clip;
        public Action onFinish;

        public AudioSourceClip(AudioSource _src, AudioClip _clip, Action _onFinish)
        {
            src = _src;
            clip = _clip;
            onFinish = _onFinish;
        }
    }

    /// <summary>
    /// Pool sizes: at most two music tracks and thirty effects can sound at once, and a play
    /// request beyond that returns null.
    /// </summary>
    private const int sameTimePlayBgaCount = 2;
    private const int sameTimePlayEffectCount = 30;

    /// <summary>
    /// Guards Awake so the listener and pooled sources are added only once.
    /// </summary>
    private bool                            m_isAwake = false;
    /// <summary>
    /// True while a fade coroutine runs, so SetVolumeAnim knows m_coroutineVolumeAnim can be
    /// stopped.
    /// </summary>
    private bool                            m_isPlayVolumeAnim = false;
    private AudioListener                   m_audioListener = null;
    private List<AudioSourceClip>           m_vBgaAudioSource = new List<AudioSourceClip>();
    private List<AudioSourceClip>           m_vEffectAudioSources = new List<AudioSourceClip>();
    private Coroutine                       m_coroutineVolumeAnim = null;

    /// <summary>
    /// Pool-wide volume factors multiplied into each play request's own volume in PlayAudioClip.
    /// </summary>
    private float m_bgaVolume = 1.0f;
    private float m_effectVolume = 1.0f;

    #region Unity Callback
    void Awake()
    {
        if (m_isAwake)
            return;

        // The pooled sources live on this object, so it is kept across scene loads.
        DontDestroyOnLoad(gameObject);
        m_audioListener = gameObject.AddComponent<AudioListener>();

        for (int i = 0; i < sameTimePlayBgaCount; ++i)
        {
            AudioSourceClip source = new AudioSourceClip(gameObject.AddComponent<AudioSource>(), null, null);
            m_vBgaAudioSource.Add(source);
        }
        for (int i = 0; i < sameTimePlayEffectCount; ++i)
        {
            AudioSourceClip source = new AudioSourceClip(gameObject.AddComponent<AudioSource>(), null, null);
            m_vEffectAudioSources.Add(source);
        }

        m_isAwake = true;
    }
    #endregion

    #region Private Method
    /// <summary>
    /// Returns the source already holding clip, stopped so it can restart, or else an idle source
    /// from the pool chosen by isEffect, or null when none is idle; a match may come from either
    /// pool regardless of isEffect.
    /// </summary>
    private AudioSourceClip GetEmptyOrEqualClipAudioSource(AudioClip clip, bool isEffect)
    {
        AudioSourceClip source = FindAudioSource(clip);
        if (source == null)
            return isEffect ? GetEmptyEffectAudioSource() : GetEmptyBgaAudioSource();

        if (source.src.isPlaying)
            source.src.Stop();

        return source;
    }

    private AudioSourceClip GetEmptyEffectAudioSource()
    {
        foreach (AudioSourceClip src in m_vEffectAudioSources)
        {
            if (!src.src.isPlaying)
                return src;
        }

        return null;
    }

    private AudioSourceClip GetEmptyBgaAudioSource()
    {
        // Adds a first source on demand when the list is empty; after Awake it holds two and never
        // shrinks here, so this path is then not taken.
        if(m_vBgaAudioSource.Count == 0)
        {
            var source = new AudioSourceClip(gameObject.AddComponent<AudioSource>(), null, null);
            m_vBgaAudioSource.Add(source);
            return source;
        }

        foreach (AudioSourceClip src in m_vBgaAudioSource)
        {
            if (!src.src.isPlaying)
                return src;
        }

        // All music sources are busy, so the request gets null and is dropped.
        return null;
    }

    /// <summary>
    /// Linear search by recorded clip, music pool first, and the first match wins, so if two
    /// sources hold the same clip only one is reachable. A null clip matches any source whose
    /// recorded clip has been cleared.
    /// </summary>
    private AudioSourceClip FindAudioSource(AudioClip clip)
    {
        int count = m_vBgaAudioSource.Count;
        for (int i = 0; i < count; ++i)
        {
            if (m_vBgaAudioSource[i].clip == clip)
                return m_vBgaAudioSource[i];
        }

        count = m_vEffectAudioSources.Count;
        for (int i = 0; i < count; ++i)
        {
            if (m_vEffectAudioSources[i].clip == clip)
                return m_vEffectAudioSources[i];
        }

        return null;
    }

    public void FindAudioSource(AudioClip clip, out AudioSource outSrc)
    {
        AudioSourceClip source = FindAudioSource(clip);
        if (source == null)
        {
            outSrc = null;
            return;
        }

        outSrc = source.src;
    }

    /// <summary>
    /// Mutes or restores everything through the global listener volume, independent of the two pool
    /// volumes.
    /// </summary>
    public void AudioOnOff(bool isOn)
    {
        AudioListener.volume = isOn ? 1.0f : 0.0f;
    }

    /// <summary>
    /// Stores the factor for later plays and writes it straight onto every music source, replacing
    /// whatever volume each currently has.
    /// </summary>
    public void SetBgaVolume(float volume)
    {
        m_bgaVolume = volume;
        foreach (AudioSourceClip src in m_vBgaAudioSource)
        {
            src.src.volume = volume;
        }
    }

    public void SetEffectVolume(float volume)
    {
        m_effectVolume = volume;
        foreach (AudioSourceClip src in m_vEffectAudioSources)
        {
            src.src.volume = volume;
        }
    }

    /// <summary>
    /// Clearing the recorded clip keeps later lookups from matching these sources.
    /// </summary>
    public void StopBGA()
    {
        foreach (AudioSourceClip src in m_vBgaAudioSource)
        {
            src.src.Stop();
            src.clip = null;
        }
    }

    public void PauseBGA(AudioClip clip)
    {
        foreach (AudioSourceClip src in m_vBgaAudioSource)
        {
            if (src.src.clip == clip)
                src.src.Pause();
        }
    }

    public void PauseBGA()
    {
        foreach (AudioSourceClip src in m_vBgaAudioSource)
        {
            src.src.Pause();
        }
    }

    public void ResumeBGA(AudioClip clip)
    {
        foreach (AudioSourceClip src in m_vBgaAudioSource)
        {
            if (src.clip == clip)
                src.src.Play();
        }
    }

    public void ResumeBGA()
    {
        foreach (AudioSourceClip src in m_vBgaAudioSource)
        {
            src.src.Play();
        }
    }

    /// <summary>
    /// Music is requested at volume 1, so it plays at exactly m_bgaVolume.
    /// </summary>
    public AudioSource PlayBGAClip(AudioClip clip, bool isLoop)
    {
        return PlayAudioClip(clip, isLoop, isEffect:false, volume:1.0f);
    }

    public AudioSource PlayAudioClip(AudioClip clip, float volume)
    {
        return PlayAudioClip(clip, false, true, volume);
    }

    public AudioSource PlayAudioClip(AudioClip clip)
    {
        return PlayAudioClip(clip, false, true, 1.0f);
    }

    public AudioSource PlayAudioClip(AudioClip clip, bool isLoop, bool isEffect)
    {
        return PlayAudioClip(clip, isLoop, isEffect, 1.0f);
    }

    public AudioSource PlayAudioClip(AudioClip clip, bool isLoop, bool isEffect, float volume)
    {
        return PlayAudioClip(clip, isLoop, isEffect, volume, null);
    }

    /// <summary>
    /// Gives null for a null clip or when every source of the requested pool is busy; otherwise
    /// returns the started AudioSource. Example: volume 0.5 on an effect with m_effectVolume 0.8
    /// plays at 0.4.
    /// </summary>
    public AudioSource PlayAudioClip(AudioClip clip, bool isLoop, bool isEffect, float volume, Action onFinish)
    {
        if (clip == null)
            return null;

        AudioSourceClip source;
        if (isEffect)
        {
            source = GetEmptyEffectAudioSource();
        }
        else
        {
            source = GetEmptyBgaAudioSource();
        }

        if (source == null)
            return null;

        // TimeHelper.timeScale is read before playback and written back afterwards, undoing any
        // change made to it in between.
        float prevTimeScale = TimeHelper.timeScale;
        source.clip = source.src.clip = clip;
        source.src.loop = isLoop;
        source.src.volume = volume * (isEffect ? m_effectVolume : m_bgaVolume);
        source.onFinish = onFinish;
        source.src.Play();

        // The polling coroutine is started only when a callback is given.
        if (onFinish != null)
            StartCoroutine(FinishCallback(source));

        TimeHelper.timeScale = prevTimeScale;
        return source.src;
    }

    /// <summary>
    /// Stops the first source found holding clip and clears both its AudioSource clip and recorded
    /// clip.
    /// </summary>
    public void StopAudioClip(AudioClip clip)
    {
        AudioSourceClip sourceClip = FindAudioSource(clip);
        if (sourceClip != null && sourceClip.src != null)
        {
            sourceClip.src.Stop();
            sourceClip.src.clip = null;
            sourceClip.clip = null;
        }
    }

    public void StopAllEffectAudio()
    {
        foreach (AudioSourceClip src in m_vEffectAudioSources)
        {
            if (src.src != null)
            {
                src.src.Stop();
            }
            src.clip = null;
        }
    }

    public void PauseAllEffectAudio()
    {
        foreach(AudioSourceClip src in m_vEffectAudioSources)
        {
            // Skips sources with no recorded clip, so effects cleared by StopAllEffectAudio are
            // left alone.
            if(src.src != null &&  src.clip != null && src.src.isPlaying)
            {
                src.src.Pause();
            }
        }
    }

    public void ResumeAllEffectAudio()
    {
        foreach (AudioSourceClip src in m_vEffectAudioSources)
        {
            if (src.src != null && src.clip != null)
            {
                src.src.UnPause();
            }
        }
    }

    /// <summary>
    /// False when no source has recorded the clip or the matched source has stopped or is paused.
    /// </summary>
    public bool IsPlaying(AudioClip clip)
    {
        AudioSourceClip source = FindAudioSource(clip);
        if (source == null || !source.src.isPlaying)
            return false;

        return true;
    }

    /// <summary>
    /// Returns the matched source's current volume even after it has finished, or 0 when no source
    /// recorded the clip.
    /// </summary>
    public float GetVolume(AudioClip clip)
    {
        AudioSourceClip source = FindAudioSource(clip);
        if (source == null)
            return 0.0f;

        return source.src.volume;
    }

    public void SetVolume(AudioClip clip, float volume)
    {
        AudioSourceClip source = FindAudioSource(clip);
        // Ignored unless the matched source is currently playing.
        if (source == null || !source.src.isPlaying)
            return;

        source.src.volume = volume;
    }

    /// <summary>
    /// Only one fade runs at a time: a new call stops the previous fade wherever it stands before
    /// starting its own.
    /// </summary>
    public void SetVolumeAnim(AudioClip clip, float startVolume, float endVolume, float deltaTime, bool isEndStop)
    {
        if (m_isPlayVolumeAnim)
            StopCoroutine(m_coroutineVolumeAnim);

        m_coroutineVolumeAnim = StartCoroutine(VolumeAnim(clip, startVolume, endVolume, deltaTime, isEndStop));
    }


    
    /// <summary>
    /// Fades linearly from startVolume to endVolume over deltaTime measured on TimeHelper.time.
    /// Example: 1 to 0 over 2 with 0.5 elapsed gives 0.75.
    /// </summary>
    IEnumerator VolumeAnim(AudioClip clip, float startVolume, float endVolume, float deltaTime, bool isEndStop)
    {
        m_isPlayVolumeAnim = true;
        float startTime = TimeHelper.time;
        AudioSourceClip sc = FindAudioSource(clip);
        if (sc == null)
        {
            m_isPlayVolumeAnim = false;
            yield break;
        }

        if (sc.src.isPlaying)
            sc.src.volume = startVolume;

        while (true)
        {
            if (!sc.src.isPlaying)
                break;

            // Checked before the division, so a deltaTime of 0 or less exits at once without
            // dividing.
            if (TimeHelper.time - startTime >= deltaTime)
                break;

            float delta01 = Mathf.Clamp01((TimeHelper.time - startTime) / deltaTime);
            sc.src.volume = (endVolume - startVolume) * delta01 + startVolume;

            // Waits one frame before the next step.
            yield return 0.0f;
        }

        // Once the fade time is up or the source stops, either stop it or snap to endVolume so the
        // last frame's partial value is not left behind.
        if (isEndStop)
            sc.src.Stop();
        else
        {
            if (sc.src.isPlaying) 
                sc.src.volume = endVolume;
        }
        m_isPlayVolumeAnim = false;
    }

    IEnumerator FinishCallback(AudioSourceClip sc)
    {
        // Polls once per frame; a looping clip keeps this waiting until it is stopped, and a pause
        // also ends the wait because isPlaying turns false.
        while (sc != null && sc.src != null && sc.src.isPlaying)
            yield return 0;

        Utility.SafeInvoke(sc.onFinish);
    }
    #endregion

    #region Property
    public AudioListener Listener
    {
        get{ return m_audioListener; }
    }

    public float BgaVolume
    {
        get { return m_bgaVolume; }
    }

    public float EffectVolume
    {
        get { return m_effectVolume; }
    }
    #endregion
}
