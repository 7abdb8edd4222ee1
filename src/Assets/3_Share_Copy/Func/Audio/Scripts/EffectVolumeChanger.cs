using UnityEngine;

/// <summary>
/// 이펙트 볼륨 변경기 만능 컴포넌트
/// </summary>
public class EffectVolumeChanger : MonoBehaviour
{
    /// <summary>
    /// 설정될 볼륨값 (0.0f 부터 1.0f까지)
    /// </summary>
    [SerializeField] float volumePercent01 = 1.0f;

    float m_lastVolume = 1.0f;

    /// <summary>
    /// Scales the current effect volume while enabled, e.g. 0.8 × 0.5 = 0.4. Disabling restores
    /// 0.8, overwriting any change made in between.
    /// </summary>
    void OnEnable()
    {
        m_lastVolume = MonoSingletonNoCreate<AudioManager>.Instance.EffectVolume;
        MonoSingletonNoCreate<AudioManager>.Instance.SetEffectVolume(m_lastVolume * volumePercent01);
    }

    void OnDisable()
    {
        MonoSingletonNoCreate<AudioManager>.Instance.SetEffectVolume(m_lastVolume);
    }
}
