/*
 * A floating target that springs back toward its start point plus a wandering DoubleSine offset,
 * while its inner sprite drifts against the wobble and the velocity. When hurt, it plays a sound,
 * faces away from the attacker and squashes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DashTarget : MonoBehaviour
{
    public SpriteRenderer inside;
    public float movespeed = 8;
    public float friction = 0.02f;

    private Agent agent;
    private Vector2 startpos;
    private DoubleSine dsine;

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
    public Vector2 LOCPOS { get => transform.localPosition; set => transform.localPosition = value; }
    public float LOCROT { get => transform.localRotation.eulerAngles.z; set => transform.localRotation = Quaternion.Euler(0, 0, value); }

    private void Start()
    {
        agent = GetComponent<Agent>();
        startpos = POS;
        dsine = new DoubleSine();
        // OnHurt is subscribed in Start, so hurt events before Start has run get no reaction.
        agent.onHurt += this.OnHurt;
    }

    private void FixedUpdate()
    {
        agent.RESOLVER.Physics();

        dsine.Update(Time.deltaTime);
        // The inner sprite eases toward a point opposite both the sine direction and the velocity.
        // A velocity of 10 alone gives a target 0.075 units behind.
        inside.transform.localPosition = Vector2.Lerp(inside.transform.localPosition, -dsine.Dir(0) * 0.05f - agent.RESOLVER.VEL * 0.0075f, Uhh.CoefficientAdjustment(0.05f, 60 * 2));

        Vector2 target = startpos + dsine.Dir(0);
        Vector2 dif = target - POS;
        // Spring toward the target: velocity gains four times the offset per second. With an
        // offset of 1 at 50 steps per second, that adds 0.08 per step.
        agent.RESOLVER.VEL += dif * 4 * Time.deltaTime;
        // Friction is applied per fixed step: 0.02 keeps 98% of velocity each step.
        agent.RESOLVER.VEL *= 1 - friction;
    }

    private void OnHurt(Agent caller)
    {
        SFXBrain.Play("dittosFolder/BounceBallDash", this);
        Vector2 dif = POS - caller.POS;
        // Current and target rotation are both set to the direction from the attacker to this
        // target.
        agent.ANIM.TARROT = agent.ANIM.ROT = dif.normalized;
        agent.ANIM.SCALE = new Vector2(1.3f, 0.8f);
        // The inner sprite snaps back to center, and the lerp in FixedUpdate then carries it out
        // again.
        inside.transform.localPosition = Vector2.zero;
    }
}
