/*
 * Object pool that supplies WallObject instances to WallObjectManager.
 */
using UnityEngine;

public class WallObjectPool : TObjectPool<WallObject> 
{
}
