/*
 * Pool of reusable CoolbombObject instances, built on TObjectPool.
 */
using UnityEngine;

public class CoolbombObjectPool : TObjectPool<CoolbombObject>
{
}
