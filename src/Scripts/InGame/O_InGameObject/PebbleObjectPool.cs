/*
 * Pool of PebbleObject clones; adds nothing to TObjectPool's reuse in turn.
 */
using UnityEngine;

public class PebbleObjectPool : TObjectPool<PebbleObject>
{
}
