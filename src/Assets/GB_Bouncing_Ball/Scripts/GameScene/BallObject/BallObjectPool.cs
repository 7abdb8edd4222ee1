/*
 * Pool of reusable BallObject instances, built on TObjectPool.
 */
using UnityEngine;

public class BallObjectPool : TObjectPool<BallObject>
{
}
