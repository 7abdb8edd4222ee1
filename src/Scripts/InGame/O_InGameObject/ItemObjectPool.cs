/*
 * An object pool specialised for ItemObject.
 */
using UnityEngine;

public class ItemObjectPool : TObjectPool<ItemObject> 
{
}
