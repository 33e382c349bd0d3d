/*
 * Drives a wandering enemy that keeps moving along a heading and reflects that heading off what it
 * hits. It also plays sounds on hits, hurt, death and bounces. Start caches the Agent and
 * subscribes to its resolver, hurt, death and enemy events. FixedUpdate steps physics, while
 * Update feeds the heading to movement and copies velocity and look direction into the animation.
 */
using UnityEngine;

public class Bacteria : MonoBehaviour
{
    Agent agent;
    Vector2 dir;
    public Vector2 POS
    {
        get { return this.transform.position; }
        set { this.transform.position = value; }
    }
    public float ROT
    {
        get { return this.transform.rotation.eulerAngles.z; }
        set { this.transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    private void Start()
    {
        agent = GetComponent<Agent>();
        agent.RESOLVER.onCollision += OnCollision;
        // The starting heading is a random vector of length 1, and only OnCollision changes it
        // afterwards.
        dir = Uhh.RandomVector(1);
        agent.ANIM.Blink(0.25f);
        agent.onHurt+=OnHurt;

        agent.onDeath+=OnDeath;
        agent.ENEMY.onIkkHit+=OnHit;
    }

    void OnHit(Agent subject)
    {
        SFXBrain.Play("sfx/Friendemies/guts/bacteria/bacteriaHit",this);
    }

    void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/guts/bacteria/bacteriaHurt",this);
    }

    void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/guts/bacteria/bacteriaDie",this);
    }

    private void FixedUpdate()
    {
        agent.RESOLVER.Physics();
    }
    private void Update()
    {
        agent.RESOLVER.Move(dir);
        agent.ANIM.TARROT = -agent.RESOLVER.VEL;
        agent.ANIM.lookdir = agent.RESOLVER.LOOKDIR;
        agent.KeepAwayFromOthers(2);
    }
    void OnCollision(Resolver.ColInfo info)
    {
        // Only inline collisions change the heading: the mirrored velocity is normalized and
        // Uhh.RandomVector(0.2f) is added to it, and the sprite gets a squash.
        if (info.inline)
        {
            Vector2 bounce = Uhh.Mirror(agent.RESOLVER.VEL, info.normal);
            dir = bounce.normalized + Uhh.RandomVector(0.2f);
            agent.ANIM.SCALE = new Vector2(1.2f, 0.8f);
            SFXBrain.Play("sfx/Friendemies/guts/bacteria/bacteriaBounce",this);
        }
    }


}
