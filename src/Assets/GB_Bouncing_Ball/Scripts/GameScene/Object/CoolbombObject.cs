/*
 * A pooled effect that is moved to a position and activated together with its particle systems,
 * then deactivated by Stop.
 */
using UnityEngine;

public class CoolbombObject : MonoBehaviourObject
{
    [SerializeField]
    private ParticleSystem[] particles = null;

	public void Play(Vector3 position)
	{
        SetActive(true);

        _position = position;

        ParticlePlayer.Play(particles);
    }

	public void Stop()
	{
        SetActive(false);
	}
}
