/*
 * On pickup, calls CoinBlackhole on the ball and reports the coin item to GameCenterManager.
 */
using UnityEngine;

public class CoinItemObject : ItemObject
{
    protected override void OnPlayItem(BallObject ballObject)
    {
        ballObject.CoinBlackhole();
        MonoSingletonNoCreate<GameCenterManager>.Instance.GetCoinItem();
    }
}
