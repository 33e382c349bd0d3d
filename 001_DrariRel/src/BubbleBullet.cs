/*
 * A bubble that spawns at zero scale and has its heading turned by up to 10 degrees either way. It
 * pops after a random lifetime between lifetimeMax and lifetimeMax plus lifetimeRange seconds.
 */
using UnityEngine;

public class BubbleBullet : Bullet
{
    private float lifetime;
    public float lifetimeMax = 5;
    public float lifetimeRange = 1;
    public override void Init()
    {
        base.Init();
        lifetime = Random.Range(lifetimeMax, lifetimeMax + lifetimeRange);
        vel = Uhh.RotatedVector(vel, Random.Range(-1f, 1f) * 10);
        anim.SetJiggleSpeed(16, 0.2f);
        anim.SCALE = anim.TARSCALE = Vector2.zero;
        anim.SetTransformScale();
        customHitSounds = true;
    }

    public override void Draw()
    {
        base.Draw();
        lifetime -= Time.deltaTime;
        if (lifetime < 0) { Die(); }
    }
    protected override void SolidBounce(RaycastHit2D ray)
    {
        SFXBrain.Play("sfx/player/guns/07waterGunLand");
        // Each bounce halves the remaining lifetime, so a bubble with 4 seconds left pops 2
        // seconds later.
        lifetime *= 0.5f;
        base.SolidBounce(ray);
    }
    public override void Die()
    {
        // Guards against a second pop effect if Die runs again before destruction.
        if (dead) { return; }
        if (Uhh.Onscreen(POS))
        {
            ParticleBrain.BubblePop(POS, anim.COLOR);
            SFXBrain.Play("sfx/player/bubblePop");
        }
        base.Die();
    }
}
