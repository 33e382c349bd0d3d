/*
 * A tentacle of a boss that sways around the spot it started at, steered by easing its physics
 * velocity toward a moving target point. Awake caches the components and hooks the hurt and bop
 * events, and Start then records the resting pose. Each frame, Update builds the target from
 * DoubleSine motion, or from a point below the start while a retract timer runs. FixedUpdate steps
 * the physics and damps the velocity. Setup uses colorBrain, anim and bottomPart, so it only works
 * once Awake has run.
 */
using UnityEngine;

public class BossTentacle : MonoBehaviour
{
    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }


    public int index;
    public bool behind;

    public Vector2 movement;
    public float rotation;

    public float movespeed = 1;
    public float rotspeed = 1;

    public float sine;
    public float cupOffset = 0.1f;

    public SpriteRenderer bottomPart;

    Anim anim;
    public Anim ANIM => anim;

    ColorBrain colorBrain;
    public ColorBrain COLOR_BRAIN => colorBrain;

    public TentacleBoss boss;
    DoubleSine dsine;

    Vector2 startpos;
    float startRot;

    public Vector2 MOVE_DIR => dsine.Dir();
    public Vector2 FULL_MOVEMENT => new Vector2(MOVE_DIR.x * movement.x, MOVE_DIR.y * movement.y);

    Agent agent;

    private void Awake()
    {
        anim = GetComponent<Anim>();
        boss = GetComponentInParent<TentacleBoss>();
        agent = GetComponent<Agent>();
        colorBrain = GetComponent<ColorBrain>();
        dsine = new DoubleSine();

        // Tentacles drawn behind start with their hitbox off.
        if (behind)
        {
            agent.SetHitboxEnabled(false);
        }

        agent.onHurt += OnHurt;
        agent.onBopDeflect += OnBopped;
        agent.onBopped += OnBopped;
    }

    void Start()
    {
        startpos = POS;
        startRot = ROT;
        // Terminal velocity is cut by a quarter for this tentacle.
        agent.RESOLVER.TERMINALVELOCITY *= 0.75f;
    }

    float hurtTimer;

    bool died;

    void Update()
    {
        float deathmod = 0;
        if (boss.dead)
        {
            // Retract keeps the longer of the two timers, so calling it every frame while the boss
            // is dead keeps the tentacle pulled down.
            Retract(1);
            deathmod = 20;
            if (!died)
            {
                agent.SetHitboxEnabled(false);
            }
        }

        dsine.Update(Time.deltaTime * movespeed);

        // Swings up to plus or minus rotation degrees around the starting angle.
        ROT = startRot + Mathf.Sin(dsine.sine1) * rotation;
        // FULL_MOVEMENT scales each axis of the DoubleSine direction separately. For example,
        // movement (2, 1) and direction (0.5, -1) give an offset of (1, -1).
        Vector2 target = startpos + FULL_MOVEMENT;

        if (hurtTimer > 0)
        {
            // While retracted, the target sits straight below the start by deathmod + 2 *
            // movement.y. With movement.y = 1.5 that is 3 units down while the boss is alive and
            // 23 once it is dead.
            target = startpos + Vector2.down * (deathmod + movement.y * 2);
            hurtTimer -= Time.deltaTime;
        }

        Vector2 velToTargetPos = target - POS;
        // Pull strength scales with boss.HEALTH_LOST, from 6 at zero up to 10 at one.
        agent.RESOLVER.VEL = Vector2.Lerp(agent.RESOLVER.VEL, (velToTargetPos) * (6 + (boss.HEALTH_LOST * 4)), 0.025f);
        sine += Time.deltaTime;
        bottomPart.color = anim.COLOR;
    }

    private void FixedUpdate()
    {
        agent.RESOLVER.Physics();
        // Takes 6% off the velocity on each physics step, so the spring pull in Update settles
        // instead of swinging forever.
        agent.RESOLVER.VEL *= 0.94f;
    }

    public void Setup(int index)
    {
        this.index = index;
        float side = behind ? -1 : 1;
        colorBrain.lightness = behind ? 0.4f : 1;
        colorBrain.lightness += Random.Range(-1f, 1f) * 0.05f;
        // Front and back tentacles get mirrored sorting orders, and the bottom part shares the
        // anim's order. For example, index 3 gives -650 + 5 * 4 = -630 in front and -670 behind.
        bottomPart.sortingOrder = anim.SORTINGORDER = Mathf.RoundToInt(-650f + (index + 2) * 4f * side);
    }



    private void OnHurt(Agent hurter)
    {
        Retract(0.333f);
        SFXBrain.Play("sfx/Friendemies/squidBoss/tentacleHit", this);
    }

    int bops;

    private void OnBopped(Agent hurter)
    {
        bops++;
        // The third bop in a row triggers a full retract.
        if(bops >= 3)
        {
            Retract();
        }
        SFXBrain.Play("sfx/Friendemies/squidBoss/tentacleHit", this);
    }

    public void Retract(float mod = 1)
    {
        // The retract lasts 1 to 8 seconds scaled by mod, so a hit's 0.333 gives about 0.33 to 2.7
        // seconds. Taking the max means a short retract never shortens a longer one already
        // running. The bop count also restarts here.
        hurtTimer = Mathf.Max(hurtTimer, Random.Range(1f, 8f) * mod);
        bops = 0;
    }
}
