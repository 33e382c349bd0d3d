/*
 * Gun that uses the base firing and flash, with shots spawned 0.7 units along the aim from its
 * position.
 */
using UnityEngine;

public class Slugger : Gun
{
    #region Overrides

    public override void Init()
    {
    }
    public override void UpdateWhenOwned(){}

    public override void Fire()
    {
        base.Fire();
    }

    public override Vector2 ShootPos()
    {
        return POS + gear.AIM * 0.7f;
    }
    #endregion Overrides
}
