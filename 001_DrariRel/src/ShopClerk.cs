/*
 * Drives a shop clerk puppet made of ShopClerkPart children. Idle, Sad, Glad and Mad load an
 * animation and a target offset on each part. Sad, Glad and Mad also arm idleTimer, which calls
 * Idle once idleCooldown seconds pass with no newer expression. Facing is kept in lookdir, which
 * every part reads through LOOKDIR each frame. Update turns the clerk toward the closest agent
 * found by God.ClosestIkk within 30 units, then holds that facing for 2 seconds after each change.
 * When superHappy is set, Glad fires on a random 5 to 10 second timer while onscreen.
 */
using UnityEngine;

public class ShopClerk : MonoBehaviour
{
    #region vars

    public ShopClerkPart neck;
    public ShopClerkPart face;
    public ShopClerkPart body;
    public ShopClerkPart armLeft;
    public ShopClerkPart armRight;
    public ShopClerkPart apron;

    /// <summary>
    /// Seconds until Idle is called; a negative value means none is pending. It starts at 0, so the
    /// first Update drops it below 0 and calls Idle straight away.
    /// </summary>
    float idleTimer;
    /// <summary>
    /// While positive, Update returns before target tracking, so facing is held.
    /// </summary>
    float dontTurnTimer;
    float idleCooldown = 1.75f;

    /// <summary>
    /// Always 1 or -1; it is 1 when the tracked agent's x is less than or equal to the clerk's.
    /// </summary>
    int lookdir = 1;

    Agent agent;

    #endregion vars
    #region posrot

    public Vector2 POS
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public float ROT
    {
        get
        {
            return transform.rotation.eulerAngles.z;
        }
        set
        {
            transform.rotation = Quaternion.Euler(0, 0, value);
        }
    }

    public Vector2 LOCPOS
    {
        get
        {
            return transform.localPosition;
        }
        set
        {
            transform.localPosition = value;
        }
    }

    public float LOCROT
    {
        get
        {
            return transform.localRotation.eulerAngles.z;
        }
        set
        {
            transform.localRotation = Quaternion.Euler(0, 0, value);
        }
    }

    #endregion posrot

    public int LOOKDIR
    {
        get
        {
            return lookdir;
        }
    }

    #region init

    void Start()
    {
        agent = GetComponent<Agent>();
        
        face.ANIM.AddAnim(1, 1, "sad");
        face.ANIM.AddAnim(2, 1, "glad");
        face.ANIM.AddAnim(3, 1, "mad");

        body.ANIM.AddAnim(1, 1, "mad");

        armLeft.ANIM.AddAnim(1, 1, "mad");

        armRight.ANIM.AddAnim(1, 1, "mad");

        apron.ANIM.AddAnim(1, 1, "mad");

        // The first superHappy Glad comes after 3 onscreen seconds.
        happyTimer = 3;
    }

    #endregion init

    public bool superHappy;
    float happyTimer;

    #region update

    void Update()
    {
        if(superHappy && agent.ONSCREEN)
        {
            happyTimer -= Time.deltaTime;

            if(happyTimer < 0)
            {
                Glad();

                happyTimer = Random.Range(5f, 10f);
            }
        }
        
        // Runs before the turn lock's early return, so expressions still time out while facing is
        // held.
        if (idleTimer >= 0)
        {
            idleTimer -= Time.deltaTime;

            if (idleTimer < 0)
            {
                Idle();
            }
        }

        if(dontTurnTimer > 0)
        {
            dontTurnTimer -= Time.deltaTime;

            return;
        }

        // If no agent is found, the clerk keeps its current facing.
        Agent closest = God.ClosestIkk(POS, 30);

        if (closest)
        {
            TurnTowards(closest);
        }
    }

    void TurnTowards(Agent subject)
    {
        // Mathf.Sign returns 1 for 0, so an agent at the same x gives side 1.
        int side = (int)Mathf.Sign(POS.x - subject.POS.x);

        if(side != lookdir)
        {
            lookdir = side;

            // The lock is set only on an actual change of side.
            dontTurnTimer = 2;
        }
    }

    public void Idle()
    {
        // Must be read before the Load calls, which change the current animation; the squash is
        // applied only on the frame idle starts.
        bool enteringIdle = body.ANIM.CURANIMNAME != "idle";

        face.Load("idle", 0, 0);

        body.Load("idle", 0, 0);
        
        armLeft.Load("idle", 0, 0);
        
        armRight.Load("idle", 0, 0);
        
        apron.Load("idle", 0, 0);
        
        neck.Move(0, 0, 0.45f);

        if (enteringIdle)
        {
            body.Stretch(1.1f, 0.9f);
        }
    }

    public void Sad()
    {
        face.Load("sad", 0, 0);
        
        body.Load("idle", 0, 0);
        
        armLeft.Load("idle", 0, -0.25f);
        
        armRight.Load("idle", 0, -0.25f);
        
        apron.Load("idle", 0, 0);
        
        neck.Move(0.1f, 0.3f, 0.1f);

        // Aim is 15 units sideways by the face's lookdir and 15 up, plus a random vector of size
        // 7; the sweat spawns one unit out along that direction.
        Vector2 v = Vector2.right * face.ANIM.lookdir * 15 + Vector2.up * 15 + Uhh.RandomVector(7);

        ParticleBrain.Sweat(face.POS + v.normalized, v, body.ANIM.COLOR);

        idleTimer = idleCooldown;
    }

    public void Glad()
    {
        face.Load("idle", 0.15f, 0);

        body.Load("idle", 0, 0);
        
        armLeft.Load("idle", 0, 0.125f);
        
        armRight.Load("idle", -0.2f, -0.125f);
        
        apron.Load("idle", -0.2f, 0.1f);
        
        neck.Move(-0.15f, 0, 0.45f);

        // Called by name, so renaming Bloop stops this call without any compile error.
        Invoke("Bloop", 0.25f);
        
        // Bloop re-arms the timer 0.25 s later, so idle returns about 2 s after Glad.
        idleTimer = idleCooldown;
        
        SFXBrain.Play("sfx/shoppy/poff", this);
    }

    void Bloop()
    {
        face.Load("glad", -0.15f, 0);
        
        neck.Stretch(1.1f, 0.9f);
        
        neck.Move(-0.3f, 0.2f, 0.45f);

        Vector2 v = Vector2.up + Vector2.left * face.ANIM.lookdir;

        ParticleBrain.Bloop(face.POS, v, body.ANIM.COLOR);
        
        idleTimer = idleCooldown;

        body.Stretch(1.05f, 0.95f);
        
        apron.Stretch(1.05f, 0.95f);
    }

    public void Mad()
    {
        // Read before the Load so the squash plays only when first turning mad.
        bool alreadyMad = face.ANIM.CURANIMNAME == "mad";

        face.Load("mad", 0, 0);
        
        body.Load("mad", 0, 0);

        if (!alreadyMad)
        {
            body.Stretch(0.95f, 1.05f);
        }
        
        armLeft.Load("mad", 0, 0);
        
        armRight.Load("mad", 0, 0);
        
        apron.Load("mad", 0, 0.2f);

        armLeft.Move(-0.2f, 1, 0.45f);
        
        armRight.Move(0, 0.5f, 0.45f);
        
        neck.Move(-0.25f, 0.5f, 0.65f);

        idleTimer = idleCooldown;

        ParticleBrain.Exclam(face.POS, body.ANIM.COLOR);
        
        SFXBrain.Play("sfx/shoppy/angry", this);
    }

    void AngryAt(Agent subject)
    {
        TurnTowards(subject);

        // Set even when TurnTowards did not change side, so the lock always restarts at 2 seconds.
        dontTurnTimer = 2;

        Mad();
    }

    #endregion update
}
