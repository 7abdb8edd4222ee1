/*
 * Static helpers restart one or more particle systems, then advance them by hand every frame with
 * either the update delta or the unscaled delta. The coroutines run on a ParticlePlayer component
 * added to, or reused from, the first system's GameObject.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// パーティクルシステムを再生する
/// </summary>
public class ParticlePlayer : MonoBehaviour
{
	public static void Play(ParticleSystem particleSystem)
	{
		Play(new ParticleSystem[]{ particleSystem });
	}

	public static void Play(ParticleSystem[] particleSystem)
	{
		Play(particleSystem, false);
	}

	public static void PlayUnscaleTime(ParticleSystem particleSystem)
	{
		Play(new ParticleSystem[]{ particleSystem }, true);
	}

	public static void PlayUnscaleTime(ParticleSystem[] particleSystem)
	{
		Play(particleSystem, true);
	}

	private static void Play(ParticleSystem[] particleSystem, bool isUnscaleTime)
	{
		if (particleSystem.Length == 0)
		{
			return;
		}

		var go = particleSystem[0].gameObject;
		if (go == null)
		{
			return;
		}

		var player = go.GetComponent<ParticlePlayer>();
		if (player == null)
		{
			player = go.AddComponent<ParticlePlayer>();
		}

		player.PlayAndUpdate(particleSystem, isUnscaleTime);
	}

	void PlayAndUpdate(ParticleSystem[] particleSystem, bool isUnscaleTime)
	{
		// Stopping this host's earlier coroutines lets a repeated Play restart cleanly instead of
		// stepping a system twice per frame.
		StopAllCoroutines();

		foreach (var ps in particleSystem)
		{
			ps.Stop();
			ps.Play();

			StartCoroutine(UpdateParticle(ps, isUnscaleTime));
		}
	}

	IEnumerator UpdateParticle(ParticleSystem particleSystem, bool isUnscaleTime)
	{
		while (true)
		{
			particleSystem.Simulate(isUnscaleTime ? TimeHelper.unscaledDeltaTime : TimeHelper.updateDeltaTime, true, false);
			yield return null;
		}
	}
}
