using UnityEngine;

/// <summary>
/// 배경음 볼륨 변경기 만능 컴포넌트
/// </summary>
public class BgaVolumeChanger : MonoBehaviour
{
    /// <summary>
    /// 설정될 볼륨값 (0.0f 부터 1.0f까지)
    /// </summary>
    [SerializeField] float volumePercent01 = 1.0f;

    float m_lastBgaVolume = 1.0f;

    /// <summary>
    /// Scales the current background volume while enabled, e.g. 0.8 × 0.5 = 0.4. Disabling restores
    /// 0.8, overwriting any change made in between.
    /// </summary>
    void OnEnable()
    {
        m_lastBgaVolume = MonoSingletonNoCreate<AudioManager>.Instance.BgaVolume;
        MonoSingletonNoCreate<AudioManager>.Instance.SetBgaVolume(m_lastBgaVolume * volumePercent01);
    }

    void OnDisable()
    {
        MonoSingletonNoCreate<AudioManager>.Instance.SetBgaVolume(m_lastBgaVolume);
    }
}
