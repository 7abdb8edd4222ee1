/*
 * Pool of reusable CoinObject instances, built on TObjectPool.
 */
using UnityEngine;

public class CoinObjectPool : TObjectPool<CoinObject>
{
}
