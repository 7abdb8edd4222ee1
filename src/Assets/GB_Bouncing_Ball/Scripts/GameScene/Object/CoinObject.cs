/*
 * A pooled coin. Play places it with its colliders off and its physics kinematic, and PlayCollider
 * later makes it collectible. PlayBlockhole waits a delay on the game clock, then turns on physics
 * and steers the coin toward a target on each fixed step. Touching a ball adds one coin, plays the
 * sound and effect, and deactivates the coin; touching the deadline only deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoinObject : MonoBehaviourObject
{
    [SerializeField]
    private GameObject goBlackholeTrail = null;
    [SerializeField]
    private AudioClip audioCoin = null;
    [SerializeField]
    private Collider2D[] colliders = null;
    /// <summary>
    /// Handle of the steering loop, kept so StopBlockhole can end it.
    /// </summary>
    private Coroutine m_coroutineUpdateBlockhole = null;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag(CommonDefine.TAG_BALL))
		{
			MonoSingletonNoCreate<AccountManager>.Instance.AddGameCoin(1);
            MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioCoin);
            MonoSingletonNoCreate<CoolbombObjectManager>.Instance.CoinGet(_position);

			Stop();
		}
		else if(other.CompareTag(CommonDefine.TAG_DEADLINE))
		{
			Stop();
        }
	}

	public void Play(Vector3 position)
	{
        SetActive(true);

        _position = position;

        StopBlockhole();

        // Colliders stay off until PlayCollider, so a freshly placed coin triggers nothing yet.
        EnableCollider(false);
    }

	public void Stop()
	{
        SetActive(false);
    }

    public void PlayCollider()
    {
        EnableCollider(true);
    }

    public void PlayBlockhole(Transform target, float waitTime)
    {
        StopBlockhole();
        // Also cancels a pending wait from an earlier call, so only the latest target and delay
        // apply.
        StopAllCoroutines();
        StartCoroutine(WaitAndStartBlockhole(target, waitTime));
    }

    public void StopBlockhole()
    {
        if(m_coroutineUpdateBlockhole != null)
        {
            StopCoroutine(m_coroutineUpdateBlockhole);
        }

        // Returns the coin to kinematic with its trail hidden, the state Play starts from.
        _rigidbody2D.isKinematic = true;
        goBlackholeTrail.SetActive(false);
    }

    private void EnableCollider(bool isEnable)
    {
        for(int index = 0, length = colliders.Length; index < length; ++index)
        {
            colliders[index].enabled = isEnable;
        }
    }

    private void StartBlockhole(Transform target)
    {
        _rigidbody2D.isKinematic = false;

        m_coroutineUpdateBlockhole = StartCoroutine(UpdateBlockhole(target));
        goBlackholeTrail.SetActive(true);
    }

    private IEnumerator WaitAndStartBlockhole(Transform target, float waitTime)
    {
        // The delay is measured on PhaseGame.Instance.CurrentTime and checked once per frame.
        var endTime = PhaseGame.Instance.CurrentTime + waitTime;
        while(true)
        {
            if(endTime <= PhaseGame.Instance.CurrentTime)
            {
                break;
            }
            yield return null;
        }

        StartBlockhole(target);
    }
    
    private IEnumerator UpdateBlockhole(Transform target)
    {
        while (true)
        {
            if(!target.gameObject.activeSelf)
            {
                break;
            }

            // Velocity is reset on each fixed step to the constant speed COINBLACKHOLE_POWER along
            // the line to the target, so the coin follows a moving target until it goes inactive.
            _rigidbody2D.velocity = (target.position - _position).normalized * CommonDefine.COINBLACKHOLE_POWER;
            yield return new WaitForFixedUpdate();
        }

        StopBlockhole();
    }
}
