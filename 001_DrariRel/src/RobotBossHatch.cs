/*
 * Holds one agent at a hatch on the boss and moves it out or back in: Show extends it and Hide
 * retracts it, squashing the hatch sprite each time. Each frame, a subject with an active resolver
 * is steered by velocity toward a wobbling target, while a subject with a disabled resolver is
 * lerped in local space along the hatch's up axis. The boss polls EMPTY to choose where to spawn
 * and WELL_HIDDEN to decide when to clean up.
 */
using UnityEngine;

public class RobotBossHatch : MonoBehaviour
{
    private float subjectLength = 2;

    private bool hiding = true;
    private float hideTime;
    /// <summary>
    /// True once the hatch has been retracting for more than 0.35 s; hideTime only accumulates
    /// while a subject is held.
    /// </summary>
    public bool WELL_HIDDEN {
        get { return hiding && hideTime > 0.35f; }
    }

    public Agent subject;
    [HideInInspector]
    public Anim anim;
    private DoubleSine dsine;
    public bool holdingDome;
    private RobotBossHandler boss;
    public bool EMPTY {
        get {
            return subject == null;
        }
    }
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    public Vector2 DIRECTION {
        get {
            return Uhh.VectorFromAngle(ROT) * subjectLength;
        }
    }
    public Vector2 LOCDIR {
        get {
            return Vector2.up * subjectLength;
        }
    }
    private BulletShooter shooter;

    private void Start() {
        boss = FindObjectOfType<RobotBossHandler>();
        anim = GetComponent<Anim>();
        dsine = new DoubleSine();
        shooter = GetComponent<BulletShooter>();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.J)) {
            shooter.Shoot(boss.AGENT, POS + anim.ROT, anim.ROT);
        }

        if (subject == null) {
            return;
        }

        if (hiding) {
            hideTime += Time.deltaTime;
        }

        // A shown subject that is not held in a dome is let go 0.15 s after Show: its collisions
        // are restored, it is unparented and the hatch becomes empty.
        if (!holdingDome && !hiding) {
            disableTimer -= Time.deltaTime;
            if (disableTimer < 0) {
                subject.RESOLVER.ResetCollisionType();
                subject.transform.SetParent(null);
                subject = null;
                return;
            }
        }
        if (!subject.RESOLVER.DISABLED) {
            HoldPhysicsObject();
        } else {
            HoldStaticObject();
        }
    }




    float disableTimer;

    /// <summary>
    /// Aims at one DIRECTION (2 units) out from the hatch when shown, or in from it when hiding,
    /// adding a 0.5-unit wobble when shown. Velocity eases 2.5% per frame toward 16 × the remaining
    /// offset, and rotation sways up to 26°.
    /// </summary>
    void HoldPhysicsObject() {
        dsine.Update(Time.deltaTime);
        Vector2 t = POS;
        t += DIRECTION * (hiding ? -1 : 1);
        if (!hiding) {
            t += (dsine.Dir(0) * 0.5f);
        }
        Vector2 toTarget = t - subject.POS;
        subject.RESOLVER.VEL = Vector2.Lerp(subject.RESOLVER.VEL, toTarget * 16, 0.025f);
        subject.ROT = (Mathf.LerpAngle(subject.ROT, Mathf.Sin(dsine.sine1 * 0.895f) * 26, 0.1f));
    }
    /// <summary>
    /// Moves 20% of the remaining way per frame toward 2 units up or down the hatch's local axis
    /// and copies the hatch rotation.
    /// </summary>
    void HoldStaticObject() {
        Vector2 t = subject.transform.localPosition;
        if (hiding) {
            t = Vector2.Lerp(t, -LOCDIR, 0.2f);
        } else {
            t = Vector2.Lerp(t, LOCDIR, 0.2f);
        }
        subject.transform.localPosition = t;
        subject.transform.rotation = Uhh.Rotation(ROT);
    }

    public void Hide() {
        if (!hiding) {
            hiding = true;
            anim.SCALE = new Vector2(0.9f, 1.2f);
            // Disabling the resolver switches Update over to HoldStaticObject for the retraction.
            if (subject != null && subject.RESOLVER != null) {
                subject.RESOLVER.DISABLED = true;
            }
            hideTime = 0;
        }
    }

    public void Show() {
        if (hiding) {
            hiding = false;
            anim.SCALE = new Vector2(1.1f, 0.8f);
            disableTimer = 0.15f;
            hideTime = 0;
        }
    }
}
