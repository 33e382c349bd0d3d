/*
 * Makes one piece of the boss sway around its rest offset. Start records that offset, from the
 * boss or from an assigned parent part, along with the rest rotation. Update swings the local
 * rotation by a sine. FixedUpdate pulls the local position toward the offset plus a sine-and-kick
 * sway, either by pushing a Resolver's velocity or by moving the transform directly. FinalBoss
 * writes movement, moveSpeed and vel on the upper teeth to shake or kick them.
 */
using UnityEngine;

public class FinalBossPart : MonoBehaviour
{
    public FinalBossPart parent;
    bool artificalParent;
    FinalBoss boss;
    DoubleSine dsine;

    Vector2 startpos;
    float startrot;

    public Vector2 movement;

    public float moveSpeed = 1;

    public float rotation = 5;
    public float rotationSpeed = 1;

    Resolver resolver;
    bool hasResolver;

    public float dsinespeed = 1;
    public Vector2 vel;

    #region PROPERTIES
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

    public Vector2 LOCPOS
    {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }

    public float LOCROT
    {
        get => transform.localRotation.eulerAngles.z;
        set => transform.localRotation = Quaternion.Euler(0, 0, value);
    }
    #endregion

    void Start()
    {
        artificalParent = parent != null;

        boss = GetComponentInParent<FinalBoss>();
        dsine = new DoubleSine();

        resolver = GetComponent<Resolver>();
        hasResolver = resolver != null;

        startpos = POS - boss.POS;
        if (artificalParent)
            startpos = POS - parent.POS;

        startrot = LOCROT;
    }

    void Update()
    {
        dsine.Update(Time.deltaTime * dsinespeed);
        LOCROT = Mathf.LerpAngle(LOCROT, startrot + Mathf.Sin(dsine.sine1 * rotationSpeed) * rotation, 0.2f);
    }

    void FixedUpdate()
    {
        Vector2 bossPos = boss.POS;
        Vector2 sway = this.dsine.Dir(0) + this.vel;
        // Sway is scaled separately on each axis by movement, so a zero component locks that axis.
        Vector2 target = startpos + new Vector2(movement.x * sway.x, movement.y * sway.y);
        if (artificalParent)
            target += parent.LOCPOS;

        // Moves 20% of the gap, capped at length 1: a gap of (10, 0) gives (2, 0), which is cut to
        // (1, 0).
        Vector2 step = (target - LOCPOS) * 0.2f;
        if (step.magnitude > 1) step = step.normalized;

        if (hasResolver)
        {
            resolver.VEL += step * moveSpeed * Time.deltaTime;
            resolver.VEL *= 0.98f;
        }
        else LOCPOS += step * Time.deltaTime * moveSpeed;

        // Kicks added from outside fade by 2% per fixed step.
        this.vel *= 0.98f;
    }
}
