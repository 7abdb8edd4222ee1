/*
 * When a ball plays this item, it asks the game phase to stop the walls for wallStopTime.
 */
using UnityEngine;

public class WallStopItemObject : ItemObject 
{
	[SerializeField]
	private float wallStopTime = 3.0f;

	protected override void OnPlayItem(BallObject ballObject) 
	{
		PhaseGame.Instance.StopWall (wallStopTime);
	}
}
