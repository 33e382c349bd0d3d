/*
 * Head of the big crow, idle until it is first hurt. After that it flinches, leers at a target,
 * and accelerates toward the closest unstunned controllable agent, faster as HP falls. A spring
 * keeps it within maxNeckLength of the neck wire. Its rotation, facing and beak speed come from
 * where it sits relative to the torso. agent is a public field that is not looked up, so it must
 * be set before Start hooks its hurt event.
 */
using UnityEngine;

public class BigCrowHead : MonoBehaviour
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

    public BigCrowTorso torso;
    public HangingWire neck;
    public float maxNeckLength = 9f;

    int lookdir = 1;

    public BirdBossPart beak;

    public Agent agent;
    ResolverFloater resolver;

    DoubleSine dsine;
    BirdBossPart birdPart;

    bool hasTarget;
    Ikk target;

    Anim anim;

    bool aggrevated;
    float sadTimer;
    float leerTimer;

    // Start is called before the first frame update
    void Start()
    {
        resolver = GetComponent<ResolverFloater>();
        anim = GetComponent<Anim>();
        birdPart = GetComponent<BirdBossPart>();

        dsine = new DoubleSine();

        anim.AddAnim(1, 1, "hurt");
        anim.AddAnim(2, 1, "leer");

        agent.onHurt += OnHurt;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing moves or animates until OnHurt sets this.
        if (!aggrevated)
        {
            return;
        }

        // After a hurt, sadTimer holds the hurt pose for 0.75 s before the leer countdown may run.
        if (sadTimer > 0)
        {
            sadTimer -= Time.deltaTime;
        }
        else if(leerTimer > 0)
        {
            leerTimer -= Time.deltaTime;
            anim.Load("leer");
            if (leerTimer <= 0)
            {
                anim.Load("idle");
            }
        }

        if (target != null){
            // A target that stops being controllable, becomes a droplet or dies is dropped, and a
            // new one is searched for the same frame.
            if (!target.CONTROLLABLE || target.DROPLET || target.dead)
            {
                target = null;
            }
        }

        if(target == null)
        {
            FindTarget();
        }
        else
        {
            Vector2 goTo = target.POS - POS;
            // When HP/MAX_HP is 1 the multiplier is 12 × 0.25 = 3; when it is 0 the multiplier is
            // 12 × 1.25 = 15.
            float chaseSpeed = 12f * (1.25f - agent.HP / agent.MAX_HP);
            resolver.VEL += goTo * Time.deltaTime * chaseSpeed;
        }

        Vector2 neckSpan = neck.ENDPOS - neck.POS;
        if(neckSpan.magnitude > maxNeckLength)
        {
            resolver.VEL -= neckSpan * Time.deltaTime * 16;
        }

        Vector2 fromTorso = POS - torso.POS;

        float overTorso = Vector2.Dot(fromTorso.normalized, Vector2.up);

        float neckstop = 0.75f;
        // Remaps how far the head is above the torso: dot values 0.75..1 become 0..1 and lower
        // ones become 0; for example, 0.875 gives 0.5.
        overTorso = overTorso > neckstop ? (overTorso - neckstop) / (1 - neckstop) : 0;
        ROT = Mathf.LerpAngle(
            ROT,
            Uhh.AngleFromVector(fromTorso) - lookdir * ((155 - 30) + Mathf.Sin(dsine.sine1) * 20 + 45 * Mathf.Clamp01(overTorso)),
            0.025f
            );

        // The two directions use different thresholds, leaving a band where facing keeps its last
        // value so it does not flicker.
        var leftness = Vector2.Dot(fromTorso.normalized, Vector2.left);
        if(leftness < -0.7f)
        {
            SetLookdir(-1);
        }
        else if(leftness > 0.2f)
        {
            SetLookdir(1);
        }
        transform.localScale = new Vector3(lookdir, 1, 1);

        beak.speed = 2.5f + overTorso * 15;

        dsine.Update(Time.deltaTime * (1 + overTorso * 9));
    }

    void SetLookdir(int ld)
    {
        if(lookdir != ld)
        {
            // Adding 180 keeps the visual angle continuous when the x scale mirrors below.
            ROT += 180;
            lookdir = ld;
            SFXBrain.Play("sfx/Friendemies/boidBoss/neckBend", this);
        }
    }

    void FindTarget()
    {
        Agent a = God.ClosestIkk(agent, 100, God.NotStunned, God.Controllable);
        if(a != null)
        {
            target = a.IKK;
            // Each new target triggers a 1.25 s leer.
            leerTimer = 1.25f;
        }
    }

    void OnHurt(Agent caller)
    {
        aggrevated = true;
        FindTarget();
        anim.Load("hurt");
        sadTimer = 0.75f;
    }
}
