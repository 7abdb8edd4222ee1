/*
 * Spawns a batch of pooled pebbles at empty random spots in a band below a start position, one at
 * a time with a delay. A new batch is refused while any pebble from the pool is still active.
 * Clear stops every pooled pebble.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HuddleObjectManager : MonoSingletonNoCreate<HuddleObjectManager> 
{
	#region Variables
	[SerializeField]
	private PebbleObjectPool pebbleObjectPool;
	[SerializeField]
	private Vector2 pebbleObjectSize = new Vector2(72, 72);
	[SerializeField]
	private Vector2 pebbleCreateYDelta = new Vector2(100, 300);
	[SerializeField]
	private float nextObjectDelay = 0.1f;

	#endregion
	#region Public methods
	/// <summary>
	/// Ignored entirely while an earlier batch has an active pebble, so batches never overlap.
	/// </summary>
	public void PlayPebble(Vector2 startPos, int count)
	{
		if (IsPebblePlayPossible() == false)
			return;
		
		StartCoroutine(UpdatePlayPebble(startPos, count));
	}

	public void Clear()
	{
		List<PebbleObject> allObjs = pebbleObjectPool.GetAllObject();
		
		foreach(PebbleObject obj in allObjs)
		{
			obj.Stop();
		}
	}

	#endregion


	#region Extended methods
	public bool IsPebblePlayPossible()
	{
		List<PebbleObject> allObjs = pebbleObjectPool.GetAllObject();
		
		foreach(PebbleObject obj in allObjs)
		{
			if (obj._activeSelf == true)
			{
				return false;
			}
		}

		return true;
	}
	#endregion

	#region Co-routines
	private IEnumerator UpdatePlayPebble(Vector2 startPos, int count)
	{
		for(int i = 0; i < count; i++)
		{
			Vector2 findedEmptyPos = Vector2.zero;

			// The search rect spans the map width, from startPos.y minus pebbleCreateYDelta.y up
			// to startPos.y minus pebbleCreateYDelta.x. With the defaults (100, 300), that is a
			// band from 300 to 100 below the start. If no free spot is found, the rest of the
			// batch is dropped.
			if (BackGroundManager.Instance.TryMakeEmptyRandomPosition(new Rect(CommonDefine.MAP_POS_X_MIN, startPos.y - pebbleCreateYDelta.y, CommonDefine.MAP_WIDTH, pebbleCreateYDelta.y - pebbleCreateYDelta.x),
			                                                          pebbleObjectSize.x, 
			                                                          pebbleObjectSize.y, out findedEmptyPos) == false)
			{
				yield break;
			}

			PebbleObject obj = pebbleObjectPool.GetObject();

			// The loop index is passed so each pebble knows its order in the batch.
			obj.Play(i, startPos, findedEmptyPos);

			if (nextObjectDelay > 0.0f)
			{
				// The delay is counted on PhaseGame.CurrentTime, not Unity's frame time.
				float endTime = PhaseGame.Instance.CurrentTime + nextObjectDelay;

				while (true)
				{
					if (endTime <= PhaseGame.Instance.CurrentTime)
						break;

					yield return null;
				}
			}
		}
	}
	#endregion
}
