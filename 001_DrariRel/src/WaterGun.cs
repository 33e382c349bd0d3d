/*
 * Gun that uses the base firing and spawns shots 0.9 units along the aim. It always draws its
 * muzzle flash in blue, ignoring the colour passed in.
 */
using UnityEngine;

public class WaterGun : Gun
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

    protected override void MuzzleFlash(Vector2 p, Vector2 d, Color c)
    {
        base.MuzzleFlash(p, d, ColorScheme.Blue());
    }

    public override Vector2 ShootPos()
    {
        return POS + gear.AIM * 0.9f;
    }
    #endregion Overrides
}
