/*
 * Gun that uses the base firing, with shots spawned 0.75 units along the aim from its position.
 */
using UnityEngine;

public class Rifle : Gun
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
        return POS + gear.AIM * 0.75f;
    }
    #endregion Overrides
}
