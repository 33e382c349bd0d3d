/*
 * A goldfish built on FishBase. It registers its animations and hurt and death sounds, and steps
 * physics only while on screen. In water it either spins while stunned or idles through FishBase,
 * turning the resolver's idle direction away from water edges. Out of water nothing happens here,
 * and FishBase's own Update does the flopping.
 */
using UnityEngine;

public class Goldfish : MonoBehaviour
{
    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    private FishBase fish;
    private Agent agent;
    private ResolverFloater resolver;

    void Start()
    {
        fish = GetComponent<FishBase>();
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverFloater>();

        agent.ANIM.AddAnim(8, 6, "swim");
        agent.ANIM.AddAnim(16, 1, "hurt");

        agent.ANIM.TARROT = Uhh.RandomVector(1);

        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
    }

    private void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/water/fish/hurt", this);
    }

    private void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/water/fish/death", this);
    }

    void FixedUpdate()
    {
        if (agent.ONSCREEN) agent.RESOLVER.Physics();
    }

    void Update()
    {
        if (resolver.InWATER)
        {
            // Takes 1% off the speed per frame while in water.
            agent.RESOLVER.VEL *= 0.99f;
            if (agent.STUNNED)
            {
                agent.Spin(77);
                agent.ANIM.Load("hurt", true);
            }
            else
            {
                fish.IdleMovement();
                fish.FindWaterEdge(resolver.VEL);
                if (fish.hasWaterEdge)
                {
                    // Reflects IDLE_DIR using the inward water normal stored by the call just
                    // above.
                    resolver.IDLE_DIR = Uhh.Mirror(resolver.IDLE_DIR, fish.waterNorm);
                }
            }
        }
    }
}
