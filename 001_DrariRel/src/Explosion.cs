/*
 * An explosion built on Bullet that stays in place and deals damage over an area rather than by
 * ray. Init picks a random rotation; when the explosion is near the screen, it also spawns three
 * flames 120 degrees apart and two rings of smoke, and plays a sound with camera shake. Draw
 * replaces the base movement. It destroys the object when the animation ends, hurts agents within
 * 3 times the x scale during frames 3 to 5, and hits solids on frame 3 only. It also jitters
 * position and angle whenever the frame changes, and after a quarter second spawns any child
 * explosions once.
 */
using UnityEngine;

public class Explosion : Bullet
{
    float smallDelay = 0.25f;
    public int dusts = 3;
    public int smallExplosions;
    Collider2D[] cols;
    Vector2 startpos;
    int framemem;
    float baserotation;
    public override void Init()
    {
        base.Init();
        // Base rotation is in [-180, 180]; HandleShaking varies it by up to 25 degrees either way.
        ROT = baserotation = Random.Range(-1f, 1f) * 180;
        // Buffer shared by the agent and solid queries; at most 32 colliders are read per query.
        cols = new Collider2D[32];
        startpos = POS;



        if (ColorScheme.ONLYONECOLOR) { anim.COLOR = ColorScheme.SINGLECOLOR; }

        // More than margin 10 off screen, the particles, sound and shake are skipped, but Draw
        // still deals damage.
        if (!Uhh.Onscreen(POS, 10)) { return; }

        float angle = Random.Range(0f, 360f);
        for (int i = 0; i < 3; i++)
        {
            Vector2 dir = Uhh.VectorFromAngle(angle);
            ParticleBrain.Flame(POS, dir * Random.Range(30f, 55f), anim.COLOR);
            angle += 120;
        }
        // With dusts 3, each ring spaces puffs 120 degrees apart, each jittered by up to 30
        // degrees.
        float dustTheta = 360f / dusts;

        angle = Random.Range(0f, 360f);
        for (int i = 0; i < dusts; i++)
        {
            Vector2 dir = Uhh.VectorFromAngle(angle + Random.Range(-1f, 1f) * 30);
            ParticleBrain.BigDust(POS + dir * 0.5f, dir * Random.Range(3f, 10f), ColorScheme.SMOKE);
            angle += dustTheta;
        }
        angle = Random.Range(0f, 360f);
        for (int i = 0; i < dusts; i++)
        {
            Vector2 dir = Uhh.VectorFromAngle(angle + Random.Range(-1f, 1f) * 30);
            ParticleBrain.Dust(POS + dir * 0.5f, dir * Random.Range(6f, 15f), ColorScheme.SMOKE);
            angle += dustTheta;
        }
        SFXBrain.Play("sfx/Friendemies/Explosion");
        CameraBrain.Shake(2);
    }

    public override void Draw()
    {
        if (anim.ANIM_DONE)
        {
            Destroy(gameObject);
            return;
        }
        HandleSmallExplosions();

        // Radius scales with the object: a localScale.x of 2 checks 6 units.
        float checkdist = 3 * transform.localScale.x;

        // Each of frames 3, 4 and 5 queries again, so an agent still in range can be hurt on more
        // than one frame unless its animation is blinking.
        if (anim.FRAME > 2 && anim.FRAME < 6)
        {
            LookForAgents(checkdist);
        }
        if (anim.FRAME == 3)
        {
            LookForSolids(checkdist);
        }
        float a = anim.FRAME / (float)(anim.FRAMEMAX - 1);
        anim.COLOR = Color.Lerp(ColorScheme.BULLET, ColorScheme.FIREENDCOLOR, a);

        HandleShaking();
    }

    void HandleShaking()
    {
        // Jitter happens only when the animation frame changes, as a random offset from
        // Uhh.RandomVector(0, 1) around the start position.
        if (framemem != anim.FRAME)
        {
            POS = startpos + Uhh.RandomVector(0, 1);
            ROT = baserotation + Random.Range(-1f, 1f) * 25;
        }

        framemem = anim.FRAME;
    }


    void LookForAgents(float distance)
    {

        int hitCount = Physics2D.OverlapCircleNonAlloc(POS, distance, cols, God.AGENTMASK);
        for (int i = 0; i < hitCount; i++)
        {
            Hitbox hitbox = cols[i].gameObject.GetComponent<Hitbox>();
            bool doHit = hitbox != null && hitbox.AGENT != owner && hitbox.explodable;
            if (doHit && hitbox.AGENT.ANIM.BLINKING) { doHit = false; }


            // With friendly fire on, uncontrollable IKK agents are spared. With it off, a blast
            // owned by an IKK spares IKK agents.
            if (doHit && GameSettings.FRIENDLYFIRE && hitbox.AGENT.IsIKK && !hitbox.AGENT.IKK.CONTROLLABLE)
            {
                doHit = false;
            }

            if (doHit && !GameSettings.FRIENDLYFIRE && owner.IsIKK && hitbox.AGENT.IsIKK)
            {
                doHit = false;
            }
            if (doHit)
            {
                Vector2 blast = hitbox.ClosestPos(POS);
                Vector2 diffDir = (hitbox.POS - POS).normalized;
                hitbox.Push(blast, diffDir * 35);
                // Damage is a fixed 2; the damage field only sets the bleed count, rounded up.
                hitbox.Hurt(owner, 2);
                hitbox.Bleed(Mathf.CeilToInt(damage), POS, diffDir);
                if (hitbox.onHit != null)
                {
                    hitbox.onHit.Invoke(owner, vel);
                }
            }
        }
    }
    void LookForSolids(float distance)
    {
        int hitCount = Physics2D.OverlapCircleNonAlloc(POS, distance, cols, God.SOLIDMASK);

        for (int i = 0; i < hitCount; i++)
        {

            Solid solid = cols[i].gameObject.GetComponent<Solid>();

            if (solid != null)
            {
                solid.BulletHit(this);
            }
        }
    }
    private void HandleSmallExplosions()
    {
        // Waits out the 0.25 s delay. It then spawns smallExplosions evenly spaced 4 units from
        // the center and zeroes the count so this happens once; with 4 they step 90 degrees from a
        // random start.
        if (smallDelay > 0)
        {
            smallDelay -= Time.deltaTime;
            return;
        }
        else
        {
            if (smallExplosions > 0)
            {
                // Needs a BulletShooter on the same object whenever smallExplosions is above zero.
                BulletShooter shooter = GetComponent<BulletShooter>();
                float angle = Random.Range(0, 360);
                for (int i = 0; i < smallExplosions; i++)
                {
                    angle += 360f / smallExplosions;
                    Vector2 dir = Uhh.VectorFromAngle(angle) * 4;
                    shooter.Shoot(OWNER, POS + dir, dir.normalized * 0.1f);
                }
                smallExplosions = 0;
            }
        }
    }
}
