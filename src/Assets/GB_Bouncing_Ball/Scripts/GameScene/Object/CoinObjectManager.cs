/*
 * Hands out coins from the pool at a given position, and on Clear stops every coin the pool
 * returns from GetAllObject.
 */
using UnityEngine;

public class CoinObjectManager : MonoSingletonNoCreate<CoinObjectManager>
{
    [SerializeField]
    private CoinObjectPool coinObjectPool = null;

	public void Clear()
	{
        foreach (var coinObject in coinObjectPool.GetAllObject())
        {
            coinObject.Stop();
        }
    }

	public CoinObject PlayCoin(Vector3 position)
	{
        var coinObject = coinObjectPool.GetObject();
        coinObject.Play(position);
        return coinObject;
    }
}
