/*
 * Pool of reusable DiamondObject instances, built on TObjectPool.
 */
using UnityEngine;

public class DiamondObjectPool : TObjectPool<DiamondObject>
{
}
