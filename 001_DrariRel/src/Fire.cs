/*
 * A short flame segment. Init throws four flame particles at 30%, 45%, 60% and 75% of travel speed
 * and starts the segment at zero height. Draw fades the color with the animation frame, sets reach
 * from the vertical scale, runs the base movement and hit checks, and destroys the object when the
 * animation ends. Die is empty, so hits never end the flame early, and HitSolid only notifies
 * solids without bouncing.
 */
using UnityEngine;

public class Fire : Bullet
{
    public	float			reachmod = 12f;
    public Color endcolor;
    public override void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            FlameParticle(0.3f + i * 0.15f, ColorScheme.FIREENDCOLOR);
        }
        anim.SCALE = new Vector2(1, 0);
        anim.COLOR = ColorScheme.FIREENDCOLOR;
    }
    void FlameParticle(float spdmod, Color c)
    {
        if (ColorScheme.ONLYONECOLOR) { c = ColorScheme.SINGLECOLOR; }
        
        // Each particle heads along vel with a small random spread and a speed of 80–120% of vel
        // times spdmod, and starts one unit ahead of the bullet.
        Vector2 dir = (vel.normalized + Uhh.RandomVector(0.2f)).normalized
            * (vel.magnitude * Random.Range(0.8f, 1.2f) * spdmod);

        Vector2 offset = dir.normalized * 1f;

        ParticleBrain.Flame(POS + offset, dir, c);
    }
    public override void Draw()
    {

        float a = anim.FRAME / (float)(anim.FRAMEMAX - 1);
        anim.COLOR = Color.Lerp(ColorScheme.BULLET, ColorScheme.FIREENDCOLOR, a);
        if (anim.ANIM_DONE)
        {
            Destroy(gameObject); return;
        }
        reach = anim.SCALE.y * reachmod;
        base.Draw();
    }
    public override void Die()
    {
    }
    protected override void HitSolid(RaycastHit2D ray)
    {
        Solid solid = ray.collider.gameObject.GetComponent<Solid>();
        if (solid != null)
        {
            solid.BulletHit(this);
        }
    }
    protected override void HitAgent(RaycastHit2D ray, Hitbox hitbox)
    {
        // Hurts once per HitAgent call, with a fixed push of 5 and one blood particle, skipping
        // avoided and blinking targets.
        if (ShouldAvoid(hitbox)) { return; }

        if (hitbox.shootable && !hitbox.AGENT.ANIM.BLINKING)
        {
            if (hitbox.onHit != null)
            {
                hitbox.onHit.Invoke(owner, vel);
            }
            hitbox.Hurt(owner, damage);
            hitbox.Push(ray.point, vel.normalized * 5);
            hitbox.Bleed(1, ray.point, ray.normal);

            ParticleBrain.BulletFlash(ray.point, ray.normal, anim.COLOR, 1);
        }
    }
}
