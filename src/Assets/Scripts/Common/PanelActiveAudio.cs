/*
 * Plays the clips through the AudioManager singleton once per enable, playDelayTime seconds later.
 * Without isRandom it plays all of them; with isRandom it plays one clip picked by
 * NGUITools.RandomRange. With isDisableStop, every clip is stopped on disable.
 */
using UnityEngine;


///
/// PanelがアクティブになったときにAudio鳴らす
///
public class PanelActiveAudio : MonoBehaviour
{
	public AudioClip[] activeAudioClips; // PanelActive時に鳴らすオーディオクリップ
	public float playDelayTime;
	private bool m_isPlay;
	private float m_fAudioPlayTime;
	public bool isRandom; // lengthが2以上の場合、ランダムか順番か
	public bool isDisableStop;

	void OnEnable()
	{
		m_isPlay = true;
		// The deadline is fixed at enable: enabled at time 5 with a delay of 0.5, the clips play
		// on the first Update at or after 5.5.
		m_fAudioPlayTime = TimeHelper.time + playDelayTime;
	}

	void OnDisable()
	{
		if (isDisableStop)
		{
			foreach (var _activeAudioClip in activeAudioClips)
			{
				MonoSingletonNoCreate<AudioManager>.Instance.StopAudioClip(_activeAudioClip);
			}
		}
	}

	void Update()
	{
		if (m_isPlay)
		{
			if (TimeHelper.time >= m_fAudioPlayTime)
			{
				PlayAudio();
				m_isPlay = false;
			}
		}
	}

	private void PlayAudio()
	{
		if (!isRandom)
		{
			if (activeAudioClips != null)
			{
				foreach (var _activeAudioClip in activeAudioClips)
				{
					MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(_activeAudioClip);
				}
			}
		}
		else
		{
			if (activeAudioClips != null)
			{
				var index = NGUITools.RandomRange(0, activeAudioClips.Length - 1);
				MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(activeAudioClips[index]);
			}
		}
	}
}
