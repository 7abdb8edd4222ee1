/*
 * A pooled diamond that is launched upward with a random force and deactivates when it touches the
 * player's bar or the deadline.
 */
using System;
using UnityEngine;

public class DiamondObject : MonoBehaviourObject
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(CommonDefine.TAG_MYBAR))
        {
            Stop();
        }

        if (other.CompareTag(CommonDefine.TAG_DEADLINE))
        {
            Stop();
        }
    }

    public void Play(Vector3 position)
    {
        SetActive(true);
        _position = position;

        // Clears leftover velocity from earlier use so each launch starts from rest; the upward
        // force ranges from 0 to 10000.
        _rigidbody2D.velocity = Vector2.zero;
        _rigidbody2D.AddForce(new Vector2(0, UnityEngine.Random.Range(0f, 10000f)));
    }

    public void Stop()
    {
        SetActive(false);
    }
}
