using System;
using UnityEngine;

/// <summary>
/// Pickup that lies in the level until an agent it wants comes within reach, then flies to that
/// agent and is picked up on arrival. A collectable whose body is switched off (held in a bag, on
/// sale in a shop, or dead) looks for nobody.
/// </summary>
public class Collectable : MonoBehaviour
{
    public float reach = 4f;
    public float speed = 20f;

    public Agent.Happening onPickup;

    protected Agent agent;
    protected Agent target;
    protected float lockTimer;
    protected bool spin;

    float flyTime;
    float blockTimer;

    const float PICKUP_DISTANCE = 0.75f;

    Func<Agent, Agent, bool> wanted;

    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }
    public Agent AGENT { get { return agent; } }

    /// <summary>
    /// Setting false keeps it from being collected for the next half second, so a holder sets it
    /// every frame.
    /// </summary>
    public bool CANBEPICKEDUP { get { return blockTimer <= 0; } set { blockTimer = value ? 0 : 0.5f; } }

    void Awake()
    {
        agent = GetComponent<Agent>();
        wanted = (subject, caller) => WantsMe(subject);
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (agent.DEAD && God.IsNowhere(agent)) return;

        BeforeDraw();

        if (lockTimer > 0) lockTimer -= Time.deltaTime;
        if (blockTimer > 0) blockTimer -= Time.deltaTime;

        if (agent.RESOLVER.DISABLED || !CANBEPICKEDUP)
        {
            target = null;
        }
        else if (target == null || God.IsNowhere(target))
        {
            LookForTarget();
        }
        else
        {
            FlyToTarget();
        }

        Draw();
    }

    void LookForTarget()
    {
        target = God.ClosestAgent(agent, reach, God.GetsCollectibles, wanted, God.InSight);
        if (target != null)
        {
            flyTime = 0;
            OnFoundTarget();
        }
    }

    void FlyToTarget()
    {
        Vector2 delta = target.POS - POS;
        if (delta.magnitude < PICKUP_DISTANCE)
        {
            OnPickup();
            target = null;
            return;
        }
        // Speeds up the longer it flies, so a running target is caught in the end.
        flyTime += Time.deltaTime;
        agent.RESOLVER.VEL = Vector2.Lerp(agent.RESOLVER.VEL, delta.normalized * speed * (1 + flyTime), 0.25f);
    }

    public void SetTarget(Agent subject)
    {
        target = subject;
        flyTime = 0;
    }

    public virtual void Init()
    {
    }

    public virtual bool WantsMe(Agent subject)
    {
        return lockTimer <= 0;
    }

    public virtual void OnFoundTarget()
    {
    }

    public virtual void BeforeDraw()
    {
    }

    public virtual void Draw()
    {
        if (spin) agent.Spin();
    }

    public virtual void OnPickup()
    {
        onPickup?.Invoke();
    }
}
