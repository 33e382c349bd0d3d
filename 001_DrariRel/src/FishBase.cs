/*
 * Shared fish movement that the Goldfish, Shark and Squid components call into. Its own Update
 * switches the resolver's weight between the water and air values. In water it adds a slow drift;
 * out of water it spins the fish while airborne and makes it flop with random jumps when grounded.
 * FindWaterEdge and IdleMovement do nothing by themselves and are called from the species' Update.
 * FindWaterEdge reports through fields, so callers read hasWaterEdge and waterNorm right after
 * calling it.
 */
using UnityEngine;

public class FishBase : MonoBehaviour
{
    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    public Agent AGENT => agent;
    public ResolverFloater RESOLVER => resolver;

    public float waterWeight = 5;
    public float airWeight = 55;

    private Agent agent;
    private ResolverFloater resolver;

    private DoubleSine dsine;

    private float flopTimer;

    void Start()
    {
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverFloater>();
        dsine = new DoubleSine();
        // The first idle swim is held back by 1 to 3 seconds.
        restTimer = Random.Range(1f, 3f);
    }

    void FixedUpdate()
    {
        
    }

    void Update()
    {
        dsine.Update(Time.deltaTime);
        if (resolver.InWATER)
        {
            resolver.weight = waterWeight;
            // A gentle drift along the DoubleSine direction, at about 2 units per second.
            resolver.VEL += dsine.Dir() * (Time.deltaTime * 2);
        }
        else
        {
            OutOfWater();
        }

        agent.KeepAwayFromOthers(2);
    }

    private void InWater()
    {
        resolver.weight = waterWeight;
    }

    private void OutOfWater()
    {
        resolver.weight = airWeight;
        if (!resolver.GROUNDED)
        {
            agent.Spin(77);
        }
        else
        {
            agent.ANIM.TARROT = resolver.GROUNDNORMAL * agent.ANIM.lookdir;
            flopTimer -= Time.deltaTime;
            // When grounded out of water, the fish jumps with force 15 plus a random push every 1
            // to 3 seconds.
            if (flopTimer < 0)
            {
                flopTimer = Random.Range(1f, 3f);
                resolver.Jump(15);
                resolver.VEL += Uhh.RandomVector(5);
            }
        }
    }

    public bool hasWaterEdge;
    public Vector2 waterEdgePos;
    public Vector2 waterNorm;
    /// <summary>
    /// Checks the point 3 units ahead. If that point is in water, there is no edge. Otherwise it
    /// casts back toward the fish and records where the water ends, with the normal turned to face
    /// into the water. hasWaterEdge carries the answer, since the return value is false on every
    /// path.
    /// </summary>
    public bool FindWaterEdge(Vector2 dir)
    {
        dir = dir.normalized * 3;
        hasWaterEdge = false;
        if (Physics2D.OverlapPoint(POS + dir, God.WATERMASK) != null)
        {
            return false;
        }

        RaycastHit2D ray = Physics2D.Raycast(POS + dir, -dir, dir.magnitude, God.WATERMASK);

        if (ray.collider)
        {
            waterEdgePos = ray.point;
            waterNorm = -ray.normal;
            hasWaterEdge = true;
        }
        return false;
    }

    float restTimer;
    float idleTimer;
    public bool IDLE_SWIMMING => restTimer <= 0;

    Vector2 idledir;
    public void IdleMovement()
    {
        if (restTimer > 0)
        {
            restTimer -= Time.deltaTime;
        }
        else
        {
            // During a swim, the velocity and the swim direction bounce off any solid within 3
            // units ahead.
            RaycastHit2D ray = Physics2D.Raycast(POS, resolver.VEL.normalized, 3, God.SOLIDMASK);
            if (ray.collider)
            {
                resolver.VEL = Uhh.Mirror(resolver.VEL, ray.normal);
                idledir = Uhh.Mirror(idledir, ray.normal);
            }
            resolver.VEL += idledir * (Time.deltaTime * 15);
            idleTimer -= Time.deltaTime;
            if (idleTimer < 0)
            {
                idleTimer = Random.Range(1f, 5f);
                idledir = Uhh.RandomVector(1);
                // Rest draws from -2 to 5. A value of zero or less starts the next swim right
                // away, which happens in about 2 of every 7 draws.
                restTimer = Random.Range(-2f, 5f);
            }
        }

        if (resolver.VEL.magnitude > 1)
        {
            agent.ANIM.Load("swim", true);
            // Eases the body rotation toward the swim direction turned 90 degrees, with the turn's
            // sign set by facing.
            agent.ANIM.TARROT = Vector2.Lerp(agent.ANIM.TARROT, Uhh.RotatedVector(idledir, 90 * agent.ANIM.lookdir), 0.1f);
        }
        else
        {
            agent.ANIM.Load("idle");
        }

        // Facing follows the sign of the swim direction's x. A vertical or zero direction faces
        // left.
        if (Vector2.Dot(idledir, Vector2.right) > 0)
        {
            agent.ANIM.lookdir = 1;
        }
        else
        {
            agent.ANIM.lookdir = -1;
        }
    }
}
