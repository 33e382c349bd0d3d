/*
 * Links a hurtable ball to its parent FinalBoss. When hurts is true, HP the ball loses is passed
 * on to the boss as damage. Otherwise a hit only plays a bounce sound. Each frame it also runs
 * resolver physics, tints and layers its hanging wire from the agent's animation, and turns its
 * hitbox off once the boss is dead.
 */
using UnityEngine;

public class ChinBall : MonoBehaviour {
    
    public bool hurts;
    
    private FinalBoss boss;
    
    private Agent agent;
    private ResolverFloater resolver;
    private HangingWire wire;
    public Transform chinConnect;
    
    public float wireDarkness = 0.25f;
    private DoubleSine dsine;

    /// <summary>
    /// HP as of the last counted hit; OnHurt takes the drop from this value as the damage.
    /// </summary>
    private float hpmem;

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }
    public Vector2 LOCPOS {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }
    public float LOCROT {
        get => transform.localRotation.eulerAngles.z;
        set => transform.localRotation = Quaternion.Euler(0, 0, value);
    }

    void Start() {
        boss = GetComponentInParent<FinalBoss>();
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverFloater>();
        wire = GetComponentInChildren<HangingWire>();
        dsine = new DoubleSine();
        // Taken before subscribing to onHurt, so the first hit is measured from the starting HP.
        hpmem = agent.HP;
        agent.onHurt += OnHurt;
    }

    void FixedUpdate() {
        resolver.Physics();
    }
    void LateUpdate() {
        // The wire colour is the agent's current colour moved wireDarkness of the way toward the
        // shadow colour; at 0.25 it is a quarter darker.
        wire.SetColor(Color.Lerp(agent.ANIM.CURCOLOR, ColorScheme.SHADOW, wireDarkness));
    }
    void Update() {
        if(boss.DEAD) {
            agent.SetHitboxEnabled(false);
        }
        dsine.Update(Time.deltaTime);
        // One below the agent's sorting order, so the wire always draws behind the ball.
        wire.NOODLE.REN.sortingOrder = agent.ANIM.SORTINGORDER -1;
    }
    private void OnHurt(Agent caller) {
        // For example, hpmem 10 and HP 7 give damage 3. A hurt event with no HP loss skips the
        // branch and leaves hpmem unchanged.
        float damage = hpmem - agent.HP;
        if(damage > 0) {
            if(hurts) {
                boss.Hurt(caller, damage);
            } else {
                SFXBrain.Play("sfx/Friendemies/grannyBoss/chinballbounce", this);
            }
            hpmem = agent.HP;
        }
    }

}
