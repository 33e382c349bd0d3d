/*
 * Drives a hopping clam enemy whose two shell halves open on each hop and close once it has sat on
 * the ground for over half a second. Start caches the sibling Agent and hooks its collision, hurt
 * and death events, so Update assumes Start has already run. Each frame, Update eases the shell
 * sprites toward targets that depend on the open flag. It also changes the body's weight and drift
 * depending on whether its centre is in water, and counts down the hop delay while grounded. Open
 * and Close flip the visuals and swap which of the two hitboxes is active.
 */
using UnityEngine;

public class Clam : MonoBehaviour
{
    /// <summary>
    /// The two shell halves are eased toward POS every frame; while open they are pulled apart
    /// along agent.ANIM.ROT.
    /// </summary>
    public Anim shell;
    public Anim shellback;
    /// <summary>
    /// Open activates hitbox and disables shellHitbox, and Close does the reverse, so exactly one
    /// is active after either has run.
    /// </summary>
    public Hitbox hitbox;
    public Hitbox shellHitbox;

    Agent agent;

    DoubleSine dsine;
    DoubleSine dsine2;

    /// <summary>
    /// Seconds spent continuously on the ground; reset to 0 on any airborne frame.
    /// </summary>
    float groundedTimer;

    bool inwater;
    bool open;
    /// <summary>
    /// Edge flag so the landing sound plays once per touchdown rather than every grounded frame.
    /// </summary>
    bool grounded;

    /// <summary>
    /// Seconds of ground time left before the next hop; it only counts down while grounded.
    /// </summary>
    float jumpDelay;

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

    #endregion posrot

    #region init

    // Start is called before the first frame update
    void Start()
    {
        dsine = new DoubleSine();
        dsine2 = new DoubleSine();

        agent = GetComponent<Agent>();

        // Requires an Agent on the same GameObject; without one, GetComponent returns null and
        // this line throws.
        agent.RESOLVER.onCollision += OnCollision;

        // Starts at 0 to 6 seconds, so clams spawned together do not all hop on the same frame.
        jumpDelay = Random.Range(0f, 6f);

        // Registered here so Update can load "hurt" while the agent is stunned.
        agent.ANIM.AddAnim(1, 1, "hurt");

        agent.onHurt += OnHurt;

        agent.onDeath += OnDeath;
    }

    void OnHurt(Agent subject)
    {
        SFXBrain.Play("sfx/Friendemies/water/mussel/hurt", this);
    }

    void OnDeath()
    {
        // Three coins scatter with separate random vectors, then one ammo pickup is dropped using
        // the animator's target rotation.
        Spawner.Coin(POS, Uhh.RandomVector(5));
        Spawner.Coin(POS, Uhh.RandomVector(5));
        Spawner.Coin(POS, Uhh.RandomVector(5));

        Spawner.Ammo(POS, agent.ANIM.TARROT);

        SFXBrain.Play("sfx/Friendemies/water/mussel/death", this);
    }

    #endregion init

    #region update

    // Update is called once per frame
    void Update()
    {
        // Offscreen clams skip the whole update, so sine phases, timers and drift freeze until
        // they return.
        if (agent.OFFSCREEN)
        {
            return;
        }

        dsine.Update(Time.deltaTime);
        // dsine2 runs four times faster and gives the quick shell jitter; dsine gives the slow
        // underwater drift.
        dsine2.Update(Time.deltaTime * 4);

        if (!agent.RESOLVER.GROUNDED)
        {
            agent.Spin(30);
        }

        Vector2 shellpos = POS;
        Vector2 shellbackpos = POS;

        if (open)
        {
            // Open targets are POS - ROT + jitter for the front half and POS + 0.5·ROT + jitter
            // for the back, so both shake the same way; closed, both target POS.
            shellpos -= agent.ANIM.ROT * 1 - dsine2.Dir(0) * 0.25f;
            shellbackpos += agent.ANIM.ROT * 0.5f + dsine2.Dir(0) * 0.25f;
        }

        // Moves 30% of the remaining gap each frame, so the easing speed depends on frame rate.
        shell.POS = Vector2.Lerp(shell.POS, shellpos, 0.3f);
        shellback.POS = Vector2.Lerp(shellback.POS, shellbackpos, 0.3f);

        // Only the centre point is tested, so a clam half in water counts as out.
        Collider2D col = Physics2D.OverlapPoint(POS, God.WATERMASK);

        inwater = col != null;

        if (inwater)
        {
            // Lighter in water (10) than on land (45).
            agent.RESOLVER.weight = 10;

            if (!agent.RESOLVER.GROUNDED && !agent.STUNNED)
            {
                // Drift is only added while swimming free and not stunned; the 0.98 damping below
                // applies every water frame and is not scaled by deltaTime.
                agent.RESOLVER.VEL += dsine.Dir(0) * (Time.deltaTime * 2);
            }

            agent.RESOLVER.VEL *= 0.98f;
        }
        else
        {
            agent.RESOLVER.weight = 45;
        }

        agent.UpdateUnderWater(inwater);

        if (agent.RESOLVER.GROUNDED)
        {
            jumpDelay -= Time.deltaTime;

            if (jumpDelay < 0)
            {
                // Firing resets the delay to 1.25 s of ground time, then hops with force 25 and
                // opens.
                jumpDelay = 1.25f;

                agent.RESOLVER.Jump(25);

                Open();

                SFXBrain.Play("sfx/Friendemies/water/mussel/flip", this);
            }
            else if(!grounded)
            {
                SFXBrain.Play("sfx/Friendemies/water/mussel/Land", this);

                grounded = true;
            }
        }
        else
        {
            grounded = false;
        }

        // Runs before groundedTimer is updated, so it uses the total up to the previous frame; a
        // hop opens the shell, which closes 0.5 s after landing.
        if(open && agent.RESOLVER.GROUNDED && groundedTimer > 0.5f)
        {
            Close();
        }

        if (agent.RESOLVER.GROUNDED)
        {
            groundedTimer += Time.deltaTime;
        }
        else
        {
            groundedTimer = 0;
        }

        // The animation is reloaded every frame, so it switches back to idle as soon as the stun
        // ends.
        if (agent.STUNNED)
        {
            agent.ANIM.Load("hurt", true, true);
        }
        else
        {
            agent.ANIM.Load("idle", true, true);
        }
    }
    

    void OnCollision(Resolver.ColInfo info)
    {
        // Ground contacts leave velocity alone; walls and ceilings replace it with Uhh.Mirror of
        // the velocity and the contact normal.
        if (info.ground == false)
        {
            agent.RESOLVER.VEL = Uhh.Mirror(agent.RESOLVER.VEL, info.normal);
        }
    }

    #endregion update
    #region handling

    void Open()
    {
        open = true;

        // The negative y scale flips the front half upside down, and its sorting order 659 is
        // below the 670 that Close restores.
        shell.SCALE = new Vector2(1.3f, -0.5f);
        shell.TARSCALE = new Vector2(1, -0.9f);
        shell.SORTINGORDER = 659;

        shellback.SCALE = new Vector2(1.3f, 0.7f);

        hitbox.gameObject.SetActive(true);
        shellHitbox.gameObject.SetActive(false);
    }

    void Close()
    {
        open = false;

        shell.SCALE = new Vector2(0.7f, 1.3f);
        shell.TARSCALE = new Vector2(1, 1);
        shell.SORTINGORDER = 670;

        shellback.SCALE = new Vector2(0.7f, 1.3f);

        // Only Close plays a sound here; the flip sound for opening is played by Update.
        SFXBrain.Play("sfx/Friendemies/water/mussel/close", this);

        hitbox.gameObject.SetActive(false);
        shellHitbox.gameObject.SetActive(true);
    }

    #endregion handling
}
