/*
 * Plays one-shot effects for game events, taking each kind from its own serialized pool and
 * starting it at the given position. Callers name the event, such as a judgment, a wall or edge
 * hit, a coin or item pickup, or pebble destruction, and the manager picks the matching pool.
 * Adding a new effect therefore means adding a pool field and a method that plays from it.
 */
using UnityEngine;

public class CoolbombObjectManager : MonoSingletonNoCreate<CoolbombObjectManager>
{
    /// <summary>
    /// Each pool serves one kind of effect and must be assigned in the inspector before its method
    /// is used.
    /// </summary>
    [SerializeField]
    private CoolbombObjectPool normalCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool perfectCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool wallHitCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool topWallHitCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool wallExpCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool bossWallExpCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool edgeHitCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool coinGetCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool pebbleDestroyCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool pebbleDestroySmallCoolbombObjectPool = null;
    [SerializeField]
    private CoolbombObjectPool itemGetCoolbombObjectPool = null;

    /// <summary>
    /// Only NORMAL and PERFECT show an effect; any other judgment shows nothing.
    /// </summary>
    public void Judgment(Vector3 position, CommonDefine.JUDGMENT judgment)
    {
        if (judgment == CommonDefine.JUDGMENT.NORMAL)
		{
            var ob = normalCoolbombObjectPool.GetObject();
            ob.Play(position);
        }
        else if (judgment == CommonDefine.JUDGMENT.PERFECT)
		{
            var ob = perfectCoolbombObjectPool.GetObject();
            ob.Play(position);
        }
    }

    // 벽과 충돌
    public void WallHit(Vector3 hitPosition, Vector3 wallPosition, bool isBoss, bool isExplosion)
    {
        // The hit effect plays at the contact point every time, while the explosion plays at the
        // wall's own position.
        var ob = wallHitCoolbombObjectPool.GetObject();
        ob.Play(hitPosition);

        //폭발로 인해 사라질 때..
        if(isExplosion)
        {
            CoolbombObject ob2 = null;
            // Boss walls use their own explosion pool.
            if(isBoss)
            {
                ob2 = bossWallExpCoolbombObjectPool.GetObject();
            }
            else
            {
                ob2 = wallExpCoolbombObjectPool.GetObject();
            }
            ob2.Play(wallPosition);
        }
    }

    //벽과 충돌
    public void TopWallHit(Vector3 hitPosition)
    {
        // Uses its own pool, separate from the hit effect played by WallHit.
        var ob = topWallHitCoolbombObjectPool.GetObject();
        ob.Play(hitPosition);
    }

    //양옆 벽과 충돌
    public void EdgeHit(Vector3 hitPosition)
    {
        var ob = edgeHitCoolbombObjectPool.GetObject();
        ob.Play(hitPosition);
    }

    //코인 획득
    public void CoinGet(Vector3 position)
    {
        var ob = coinGetCoolbombObjectPool.GetObject();
        ob.Play(position);
    }

    //아이템 획득
    public void ItemGet(Vector3 position)
    {
        var ob = itemGetCoolbombObjectPool.GetObject();
        ob.Play(position);
    }

    /// <summary>
    /// Full-size and small pebble destruction use separate pools and methods.
    /// </summary>
    public void PebbleDestroy(Vector3 position)
    {
        var ob = pebbleDestroyCoolbombObjectPool.GetObject();
        ob.Play(position);
    }

    public void PebbleSmallDestroy(Vector3 position)
    {
        var ob = pebbleDestroySmallCoolbombObjectPool.GetObject();
        ob.Play(position);
    }
}
