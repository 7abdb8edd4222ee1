/*
 * Plays audioClip as an effect through AudioManager when a collision's relative speed reaches
 * audioPlayMinimumForce, optionally only against colliders tagged checktag.
 */
using UnityEngine;

public class CollisionAudio : MonoBehaviour
{
    public AudioClip audioClip;
    public float audioPlayMinimumForce = 10;
    public string checktag = string.Empty;

    void Awake()
    {
    }

    void OnCollisionEnter(Collision collision)
    {
        // An empty checktag accepts every collider.
        if(checktag == string.Empty || collision.collider.CompareTag(checktag))
        {
            // Distance from zero is the magnitude of the relative velocity.
            if(Vector3.Distance(Vector3.zero, collision.relativeVelocity) >= audioPlayMinimumForce)
            {
                MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioClip);
            }
        }
    }
}
