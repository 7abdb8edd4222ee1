/*
 * Advances the particle system on this GameObject by unscaled frame time each Update, so it keeps
 * animating when the time scale is zero.
 */
using UnityEngine;

/// <summary>
/// ParticleアニメーションをUnScaleTimeで行います
/// </summary>
public class ParticleAnimatorFromUnscaleTime : MonoBehaviour
{
	ParticleSystem m_particle;

	void Awake()
	{
		m_particle = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		m_particle.Simulate(Time.unscaledDeltaTime, true, false);
	}
}
