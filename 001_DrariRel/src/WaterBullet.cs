/*
 * A water-gun bullet whose stats switch each frame in Draw depending on INWATER. Underwater it is
 * weightless, scaled to 1.25 and deals 1.5 damage; it curves toward the nearest enemy within 15
 * units, or weaves when none is near. In air it has weight 33, normal scale and 0.75 damage. Init
 * scatters the launch direction and enables the bullet's own hit sounds.
 */
using UnityEngine;

public class WaterBullet : Bullet
{
    ColorBrain colorBrain;
    DoubleSine dsine;
    public override void Init()
    {
        base.Init();
        // The launch direction is turned by a random amount of up to ±10 degrees.
        vel = Uhh.RotatedVector(vel, Random.Range(-1f, 1f) * 10f);
        anim.SCALE = anim.TARSCALE = Vector2.one * 0.5f;
        anim.SetTransformScale();
        colorBrain = GetComponent<ColorBrain>();
        dsine = new DoubleSine();
        customHitSounds = true;
    }
    public override void Draw()
    {
        base.Draw();
        if (INWATER)
        {
            colorBrain.value = ColorBrain.Value.bullet;
            weight = 0;
            scale = Vector2.one * 1.25f;
            damage = 1.5f;
            dsine.Update(Time.deltaTime * 2);
            Agent closest = God.ClosestEnemy(POS, 15f);
            if (closest != null)
            {
                Vector2 a = closest.POS - POS;
                float angleDelta = Mathf.DeltaAngle(Uhh.AngleFromVector(vel), Uhh.AngleFromVector(a));
                // The turn is a sine, so it stays within ±1 degree per frame.
                vel = Uhh.RotatedVector(vel, Mathf.Sin(angleDelta * Time.deltaTime * 3));
            }
            else
            {
                vel = Uhh.RotatedVector(vel, Mathf.Sin(dsine.sine1));
            }
        }
        else
        {
            weight = 33;
            colorBrain.value = ColorBrain.Value.blue;
            scale = Vector2.one;
            damage = 0.75f;
        }
    }
    protected override void HitSolid(RaycastHit2D ray)
    {
        // A dead bullet skips both the sound and the base handling.
        if (dead) return;
        SFXBrain.Play("sfx/player/guns/07waterGunLand");
        base.HitSolid(ray);
    }
    protected override void SolidBounce(RaycastHit2D ray)
    {
        if (dead) return;
        SFXBrain.Play("sfx/player/guns/07waterGunLand");
        base.SolidBounce(ray);
    }
}
