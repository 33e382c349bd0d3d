/*
 * Enemy that starts shooting once a controllable, unstunned agent comes within 155 units. Shooting
 * is never turned off again, and it fires in a sweeping spiral from FixedUpdate. Movement
 * alternates every 7.5 s between chasing that target and hovering around its spawn point plus a
 * random offset. Each switch or hurt randomizes rotation speed and fire delay.
 */
using UnityEngine;

public class BulletHell : MonoBehaviour
{
    public Vector2 POS
    {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT
    {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    Agent agent;
    ResolverFloater resolver;

    BulletShooter shooter;
    Ikk target;

    Vector2 startpos;
    Vector2 idleoffset;

    public float rotateSpeed = 90f;
    public float shootDelay = 0.025f;
    float shootTimer = 0f;
    float sine = 0f;
    bool shooting = false;

    float followTimer = 0f;
    bool followingPlayer = false;

    void Start()
    {
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverFloater>();
        shooter = GetComponent<BulletShooter>();

        agent.onHurt += OnHurt;
        sine = Uhh.RandomSine();
        startpos = POS;

        agent.ANIM.AddAnim(6, 3, "hurt");
    }

    // Update is called once per frame
    void Update()
    {
        if (agent.STUNNED)
        {
            agent.ANIM.Load("hurt");
        }
        else
        {
            agent.ANIM.Load("idle");
        }

        agent.KeepAwayFromOthers(2f);

        Agent t = God.ClosestIkk(agent, 155f, God.Controllable, God.NotStunned);
        if (t != null)
        {
            shooting = true;
            target = t.IKK;
        }

        Vector2 move = Vector2.zero;

        if (target != null && followingPlayer)
        {
            move = target.POS - POS;
            // While chasing, the hover offset is rerolled each frame with x doubled; the last roll
            // is where it hovers after the chase.
            idleoffset = Uhh.RandomVector(0, 10);
            idleoffset.x *= 2f;
        }
        else
        {
            move = startpos + idleoffset - POS;
        }

        // Longer moves are normalized, so the move input never exceeds length 1.
        if (move.magnitude > 1)
        {
            move = move.normalized;
        }

        resolver.Move(move);

        followTimer += Time.deltaTime;
        if(followTimer > 7.5f)
        {
            // ChangePattern clears followingPlayer, so the old value is saved first in order to
            // flip it afterwards.
            bool wasFollowing = followingPlayer;
            ChangePattern();
            followingPlayer = !wasFollowing;
            print("following : " + followingPlayer);
        }
    }

    private void FixedUpdate()
    {
        resolver.Physics();

        if (shooting)
        {
            UpdateShooting();
        }
    }

    void OnHurt(Agent subject)
    {
        // A hurt resets the 7.5 s clock and sends it back to hovering.
        ChangePattern();
    }

    void ChangePattern()
    {
        rotateSpeed = Random.Range(0.1f, 10f);
        shootDelay = Random.Range(0.02f, 0.125f);
        sine = Uhh.RandomSine();
        followTimer = 0f;
        followingPlayer = false;
    }

    void UpdateShooting()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the sweep and fire rate advance
        // per physics step.
        sine += Time.deltaTime * rotateSpeed;
        Vector2 newRot = Uhh.SineVector(sine);
        shootTimer += Time.deltaTime;
        if (shootTimer > shootDelay)
        {
            // Subtracting keeps the remainder: with delay 0.05 and a 0.02 s step, the shot lands
            // at 0.06 and 0.01 carries over; at most one shot fires per step.
            shootTimer -= shootDelay;
            shooter.Shoot(agent, POS, agent.ANIM.ROT);
            agent.ANIM.SCALE = new Vector2(0.9f, 1.1f);
        }
        // Sets the aim target from the negated sine vector; shots use agent.ANIM.ROT.
        agent.ANIM.TARROT = -newRot;
    }
}
