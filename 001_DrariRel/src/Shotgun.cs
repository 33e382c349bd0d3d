/*
 * Gun that fires a five-slot fan with one random slot skipped. It then handles cooldown, recoil,
 * ammo and flash itself instead of calling base.Fire.
 */
using UnityEngine;

public class Shotgun : Gun
{
    public float spread = 20;
    public float dirVariation = 1;

    #region Overrides

    public override void Init() {}
    public override void UpdateWhenOwned(){}

    public override void Fire()
    {
        Vector2 myaim = gear.AIM;
        Vector2 shootpos = POS + myaim * 1.1f;

        int resolution = 2;
        Color color = Color.white;

        // Integer Random.Range excludes its maximum, so the gap is one of -2 to 1 and the pellet
        // at +2 always fires.
        int shortpellet = Random.Range(-resolution, resolution);
        for (int i = -resolution; i <= resolution; i++)
        {
            if (shortpellet != i) //Create a gap for the "shortened pellet"
            {
                // Spreads pellets evenly over plus or minus spread degrees; with spread 20, i from
                // -2 to 2 gives -20, -10, 0, 10 and 20.
                float angleDeviation = ((float)i/resolution)*spread;
                Vector2 newaim = Uhh.RotatedVector(myaim, angleDeviation) + Uhh.RandomVector(dirVariation);
                color = shooter.Shoot(gear.owner.agent, shootpos, newaim).REN.color;
            }
        }

        ONCOOLDOWN = true;
        Recoil(recoilForce);
        AMMO--;

        MuzzleFlash(shootpos, myaim, color); //color = last bullet's color
        ShootSound();
    }

    #endregion Overrides
}
