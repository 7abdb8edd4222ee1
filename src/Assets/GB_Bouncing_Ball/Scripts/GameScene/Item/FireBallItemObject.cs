/*
 * On pickup, sums the HP of the last destroyWallCount walls (three by default) and starts the
 * ball's fire ball with that total as damage.
 */
using UnityEngine;

public class FireBallItemObject : ItemObject
{
    [SerializeField]
    private int destroyWallCount = 3;

    protected override void OnPlayItem(BallObject ballObject)
    {
        var damage = 0.0f;
        foreach (var item in MonoSingletonNoCreate<WallObjectManager>.Instance.GetLastWallObjects(destroyWallCount))
        {
            damage += item.HP;
        }

        ballObject.StartFireBall(damage);
    }
}
