/*
 * Turns a ballLike Resolver into a flier whose Move eases VEL toward a target velocity instead of
 * setting it, and records facing from the sideways velocity. Follow steers toward the latest
 * target position that a ray on God.SOLIDMASK can reach without hitting a solid. IdleFlying
 * alternates waiting with wandering along a direction reflected off nearby solids. Sway rocks the
 * body's rotation, or an Anim's target rotation, around the up angle.
 */
using UnityEngine;

//Simple class that just floats around aimlessly, or follows the players most recent position by obstacles
public class ResolverFloater : Resolver
{
    public float movespeed = 10;
    public float z = 0.075f;

    protected override void InAwake()
    {
        // Keeps ghost if it is already set; otherwise uses SetColType, so ballLike also becomes
        // the default.
        if (collisionType != CollisionType.ghost) SetColType(Resolver.CollisionType.ballLike);
        sine = Uhh.RandomSine();
        idleDir = Uhh.RandomVector(1);
    }

    float sine;
    Vector2 targetpos;
    public void Follow(Vector2 target)
    {
        Vector2 toTarget = (target - POS);

        RaycastHit2D hit = Physics2D.Raycast(POS, toTarget, toTarget.magnitude, God.SOLIDMASK);
        // Within 0.25 units of the remembered point the floater stops steering and forgets it by
        // setting targetpos to its own position.
        if (hit.collider == false) targetpos = target;

        Vector2 toOwner = targetpos - POS;
        if (toOwner.magnitude > 0.25f)
        {
            Move(toOwner.normalized);
        }
        else ResetFollowing();
    }

    public void ResetFollowing()
    {
        targetpos = POS;
    }

    public override void Move(Vector2 dir)
    {
        // Blends 7.5% toward dir * movespeed per call by default: from rest with dir (1,0) and
        // movespeed 10, VEL becomes (0.75,0). lookdir updates only for inputs longer than 0.1.
        VEL = Vector2.Lerp(VEL, dir * movespeed, z);
        if (dir.magnitude > 0.1f)
        {
            Vector2 hv = Uhh.Perp(gravity);
            bool movingRight = Vector2.Dot(VEL, hv) > 0;
            lookdir = movingRight ? 1 : -1;
        }
    }

    public void Sway(Anim anim, float speed, float force)
    {
        sine += Time.deltaTime * speed;
        // The target swings by up to force on either side of the angle of -gravity.
        float targetAngle = (Uhh.AngleFromVector(-gravity) + Mathf.Sin(sine) * force);
        if (anim.handleRotation)
        {
            ROT = Mathf.LerpAngle(ROT, targetAngle, 0.2f);
        }
        else
        {
            float angle = Uhh.AngleFromVector(anim.TARROT);
            angle = Mathf.LerpAngle(angle, targetAngle, 0.2f);
            anim.TARROT = Uhh.VectorFromAngle(angle);
        }
    }

    //IDLE RANDOM FLYING
    public bool IDLE_MOVING { get { return idleDelay <= 0.01f; } }
    public bool IDLE_WAITING { get { return idleDelay > 0; } }
    Vector2 idleDir;
    public Vector2 IDLE_DIR { get { return idleDir; } set { idleDir = value; } }
    float idleTimer = 0;
    float idleDelay = 0;

    /// <summary>
    /// Both timers start at 0, so the first call picks a random direction and 3 to 5 seconds each
    /// of waiting and flying. The floater then waits out idleDelay, and afterwards flies at a
    /// target speed of 0.2 * movespeed until idleTimer expires, mirroring its direction off any
    /// solid within 3 units.
    /// </summary>
    public void IdleFlying()
    {
        if (IDLE_WAITING)
        {
            idleDelay -= Time.deltaTime;
        }
        else
        {
            if (idleTimer >= 0)
            {
                idleTimer -= Time.deltaTime;

                RaycastHit2D hit = Physics2D.Raycast(POS, idleDir, 3, God.SOLIDMASK);
                if (hit.collider)
                {
                    idleDir = Uhh.Mirror(idleDir, hit.normal);
                }

                if (idleTimer <= 0)
                {
                    idleDir = Uhh.RandomVector(1);
                    idleTimer = Random.Range(3f, 5f);
                    idleDelay = Random.Range(3f, 5f);
                }
                Move(idleDir.normalized * 0.2f);
            }
        }
    }

}
