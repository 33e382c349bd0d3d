/*
 * Gun that uses the base firing unchanged and draws no muzzle flash. It spawns shots 0.2 units
 * behind its position, against the aim.
 */
using UnityEngine;

public class BubbleGun : Gun
{
    #region Overrides

    public override void Init() {}
    public override void UpdateWhenOwned() {}

    public override void Fire()
    {
        base.Fire();
    }

    protected override void MuzzleFlash(Vector2 p, Vector2 d, Color c) {}

    public override Vector2 ShootPos()
    {
        return POS - gear.AIM * 0.2f;
    }
    #endregion Overrides
}
