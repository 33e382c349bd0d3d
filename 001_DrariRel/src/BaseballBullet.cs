/*
 * A brief melee swing built on Bullet. Each frame, Draw fades its color along the animation, sets
 * reach from the vertical scale, and runs the base movement and overlap checks until the animation
 * finishes and the object is destroyed. RayAgents and RaySolid ignore the ray they are given and
 * query a circle of radius 5 around the position. A list makes sure each hitbox is struck at most
 * once per swing, and agent hits stop once hurtTimer, which starts at 0.125 seconds, drops below
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseballBullet : Bullet
{
    public float reachmod = 12f;
    float hurtTimer = 0.125f;
    private bool hitsomething;
    private List<Hitbox> hitHitboxes = new List<Hitbox>();
    public override void Init()
    {
        anim.SCALE = new Vector2(1, 0);
        anim.COLOR = ColorScheme.FIREENDCOLOR;
    }

    public override void Draw()
    {
        // a runs from 0 on the first frame to 1 on the last; with FRAMEMAX 5, frame 2 gives 0.5,
        // halfway between the bullet and fire-end colors.
        float a = anim.FRAME / (float)(anim.FRAMEMAX - 1);
        anim.COLOR = Color.Lerp(ColorScheme.BULLET, ColorScheme.FIREENDCOLOR, a);
        if (anim.ANIM_DONE)
        {
            Destroy(gameObject);
        }
        else
        {
            // Init sets the vertical scale to 0, so reach starts at 0 and grows with the
            // animation; scale.y 0.5 gives 6 with the default reachmod of 12.
            reach = anim.SCALE.y * reachmod;
            base.Draw();
        }

        hurtTimer -= Time.deltaTime;

        // Exposure eases 30% of the way toward 0.035 each frame, decaying the 0.3 flash that a hit
        // sets.
        anim.exposure = Mathf.Lerp(anim.exposure, 0.035f, .3f);
    }
    /// <summary>
    /// Kept empty, so nothing marks the swing dead; it ends only when Draw sees its animation
    /// complete.
    /// </summary>
    public override void Die()
    {
    }
    
    public override void RayAgents(Vector2 start, Vector2 dir)
    {
        if (hurtTimer < 0) { return; }

        Collider2D[] cols = Physics2D.OverlapCircleAll(POS, 5, God.AGENTMASK);

        foreach (Collider2D col in cols)
        {
            Hitbox other = col.gameObject.GetComponent<Hitbox>();

            if (other != null && other.AGENT != null)
            {
                if (!other.AGENT.IsIKK || GameSettings.FRIENDLYFIRE)
                {
                    // Skips blinking agents, agents without avoidigle, the owner, and hitboxes
                    // already struck during this swing.
                    if (!other.AGENT.ANIM.BLINKING && other.AGENT.avoidigle && owner != other.AGENT
                    && !hitHitboxes.Contains(other))
                    {
                        // hitting someone
                        hitHitboxes.Add(other);
                        Vector2 toOther = other.POS - POS;
                        if (other.shootable)
                        {
                            other.Hurt(owner, damage);
                            ParticleBrain.BulletFlash(other.POS - toOther.normalized * .25f, -dir, anim.COLOR, damage * 0.5f);
                        }
                        else
                        {
                            // Deflect
                            ParticleBrain.BulletDeflect(other.POS - toOther.normalized * .25f, -dir, anim.COLOR);
                            SFXBrain.Play("sfx/player/bulletBounce");
                        }
                        // Bends the push halfway toward the target: dir (1,0) with a target
                        // straight up gives (1,0.5), which is then normalized and scaled to 30.
                        dir = dir.normalized + toOther.normalized * .5f;
                        other.AGENT.Push(owner.POS, dir.normalized * 30);
                        // Owner recoil (only while airborne), camera shake and the hit sound come
                        // from the first hit of the swing; later hits still push their targets.
                        if (!hitsomething)
                        {
                            if (!owner.RESOLVER.GROUNDED) { owner.Push(POS, -dir.normalized * 20); }

                            CameraBrain.Shake(1);
                            CameraBrain.Push(dir.normalized * 4);
                            if (other.shootable)
                            {
                                SFXBrain.Play("sfx/player/guns/08BatGunHit");
                            }
                            
                        }
                        // Each hit resets the owner's moves, steps the animation back one frame
                        // (never below 0) so the swing lingers, flashes exposure and grows the
                        // scale by 10%.
                        owner.IKK.ResetMoves();
                        anim.FRAME--;
                        if (anim.FRAME < 0) { anim.FRAME = 0; }
                        anim.exposure = 0.3f;
                        anim.SCALE *= 1.1f;

                        hitsomething = true;

                    }
                }
            }
        }
    }
    public override void RaySolid(Vector2 start, Vector2 dir)
    {
        // Every Solid inside the 5-unit circle gets BulletHit, on each frame that the base overlap
        // probe finds a solid nearby.
        Collider2D[] cols = Physics2D.OverlapCircleAll(POS, 5, God.SOLIDMASK);
        foreach (Collider2D col in cols)
        {
            Solid solid = col.gameObject.GetComponent<Solid>();

            if (solid != null)
            {
                solid.BulletHit(this);
            }
        }
    }
    /// <summary>
    /// Deals damage with a fixed push of 5 and one blood particle, passing over avoided hitboxes
    /// and blinking agents.
    /// </summary>
    protected override void HitAgent(RaycastHit2D ray, Hitbox hitbox)
    {
        if (ShouldAvoid(hitbox)) { return; }

        if (hitbox.shootable && !hitbox.AGENT.ANIM.BLINKING)
        {
            hitbox.Hurt(owner, damage);
            hitbox.Push(ray.point, vel.normalized * 5);
            hitbox.Bleed(1, ray.point, ray.normal);

            ParticleBrain.BulletFlash(ray.point, ray.normal, anim.COLOR, 1);
        }
    }
}
