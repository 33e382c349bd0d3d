/*
 * Gun that picks its shot prefab on every owned frame. In water it uses small bubbles and a
 * darkened look; otherwise it uses flame bullets. Shots spawn 1.1 units along the aim.
 */
using UnityEngine;

public class FlamePusher : Gun
{
    public GameObject flameBullet;
    public GameObject smallBubble;

    #region Overrides

    public override void Init()
    {
    }
    public override void UpdateWhenOwned()
    {
        if (gear.owner.resolver.InWATER)
        {
            gear.DARKENED = true;
            shooter.prefab = smallBubble;
        }
        else
        {
            shooter.prefab = flameBullet;
        }
    }
    public override Vector2 ShootPos()
    {
        return POS + gear.AIM * 1.1f;
    }

    #endregion Overrides
}
