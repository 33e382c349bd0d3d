/*
 * Drives a character body through its Agent's resolver. Update switches between a move and an idle
 * animation once speed passes 1, and tilts the body against horizontal velocity. FlyTo steers
 * toward a target and sets which way the body faces. GrannyBodyPart children read LOOKDIR, VEL and
 * isIdle each frame, and the squash scales set here are what the body and arm animations start
 * from. agent is fetched in Start, so VEL and FlyTo work only after Start has run.
 */
using UnityEngine;

public class Granny : MonoBehaviour
{
    public Vector2 POS
    {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }

    public GrannyBodyPart body;
    public GrannyBodyPart leftArm;
    public GrannyBodyPart rightArm;

    Agent agent;

    public Vector2 VEL { get { return agent.RESOLVER.VEL; } }
    public bool isIdle;

    float lookdir = 1;

    public float LOOKDIR { get { return lookdir; } }

    void Start()
    {
        agent = GetComponent<Agent>();
        body.ANIM.AddAnim(1, 1, "move");
    }
    void Update()
    {
        if (agent.RESOLVER.VEL.magnitude > 1)
        {
            Move();
        }
        else
        {
            Stop();
        }

        // The tilt mirrors horizontal speed: a VEL.x of 5 gives -10 degrees. LerpAngle closes 10%
        // of the gap each frame and handles the 0/360 wrap that the eulerAngles getter produces.
        float desiredRot = agent.RESOLVER.VEL.x * -2;
        ROT = Mathf.LerpAngle(ROT, desiredRot, .1f);

    }

    public void FlyTo(Vector2 targetPos, int lookdir)
    {
        Vector2 diff = targetPos - POS;
        float dist = diff.magnitude;
        // Within 1 unit no move is made. Between 1 and 2 units the step shrinks to dist - 1, so a
        // distance of 1.5 gives a step of 0.5. Beyond 2 units the step is a unit vector.
        if (dist > 1)
        {
            if (dist < 2)
            {
                diff = diff.normalized * (dist - 1);
            }
            else
            {
                diff = diff.normalized;
            }
            agent.RESOLVER.Move(diff);
            // Facing is set opposite to the sign of the step's x, so a target to the right gives
            // -1.
            SetLookdir(-Mathf.RoundToInt(Mathf.Sign(diff.x)));
        }
        else
        {
            SetLookdir(lookdir);
        }
    }
    private void FixedUpdate()
    {
        agent.RESOLVER.Physics();
        agent.RESOLVER.VEL *= 0.98f;
    }
    void SetLookdir(int facing)
    {
        if (Mathf.RoundToInt(lookdir) != facing)
        {
            lookdir = facing;
            body.ANIM.SCALE = new Vector2(1.1f, .8f);
            leftArm.ANIM.SCALE = new Vector2(1.2f, .8f);
            rightArm.ANIM.SCALE = new Vector2(1.2f, .8f);
        }
    }
    public void Squish()
    {
        body.ANIM.SCALE = new Vector2(.9f, 1.1f);
        leftArm.ANIM.SCALE = new Vector2(.9f, 1.2f);
        rightArm.ANIM.SCALE = new Vector2(.9f, 1.2f);
        SFXBrain.Play("sfx/mamaDeath/flying");
    }
    public void Exclam()
    {
        ParticleBrain.Exclam(POS + Vector2.up * 3, ColorScheme.GRANNY);
        SFXBrain.Play("sfx/mamaDeath/exclamation");
    }

    void Move()
    {
        if (body.ANIM.CURANIMNAME != "move")
        {
            body.ANIM.Load("move");
            body.ANIM.SCALE = new Vector2(1.2f, .8f);
            leftArm.OFFSET = new Vector2(1, -1);
            rightArm.OFFSET = new Vector2(.5f, -1);
        }
    }
    void Stop()
    {
        if (body.ANIM.CURANIMNAME != "idle")
        {
            body.ANIM.Load("idle");
            body.ANIM.SCALE = new Vector2(1.2f, .8f);
            leftArm.OFFSET = Vector2.zero;
            rightArm.OFFSET = Vector2.zero;
        }
    }
}
