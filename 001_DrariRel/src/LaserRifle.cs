/*
 * Gun that uses the base firing, with shots spawned 1.2 units along the aim from its position.
 */
using UnityEngine;

public class LaserRifle : Gun
{
    #region Overrides

    public override void Init() {}
    public override void UpdateWhenOwned() {}
    public override void Fire()
    {
        base.Fire();
    }
    public override Vector2 ShootPos()
    {
        return POS + gear.AIM * 1.2f;
    }
    #endregion Overrides
}
