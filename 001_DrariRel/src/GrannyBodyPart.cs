/*
 * Makes one limb float around its rest pose relative to its parent, mirrored by the owning
 * Granny's LOOKDIR. A DoubleSine drives its rotation swing, its twitch and an optional squish.
 * Each frame the world position eases, at the rate z, toward the parent position plus the rotated
 * rest offset, a lean toward the player or along velocity, and the OFFSET that Granny sets. Awake
 * adds the Agent whose Anim Granny drives through ANIM. Start records the rest pose once.
 */
using UnityEngine;

public class GrannyBodyPart : MonoBehaviour
{
    public float speed = 1;
    public float movement = 1;
    public float rotation = 10;
    public float z = 0.1f;
    public float squishiness;
    public float playerChasing;
    DoubleSine dsine;
    Vector2 away;
    float startrot;
    float shakemod;
    Vector2 startpos;
    Vector2 startscale;
    Vector2 playerOffset;
    Vector2 offset;

    Granny granny;
    Agent agent;


    public Vector2 POS
    {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public Vector2 LOCPOS
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }
    public Vector2 LOCSCALE
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }
    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    public float LOCROT
    {
        get { return transform.localRotation.eulerAngles.z; }
        set { transform.localRotation = Quaternion.Euler(0, 0, value); }
    }
    public Vector2 OFFSET
    {
        get { return offset; }
        set
        {
            offset = value;
        }
    }
    public Anim ANIM
    {
        get { return agent.ANIM; }
    }
    public Agent AGENT
    {
        get { return agent; }
    }

    void Awake()
    {
        granny = GetComponentInParent<Granny>();
        agent = gameObject.AddComponent<Agent>();
        dsine = new DoubleSine();
    }
    void Start()
    {
        startpos = LOCPOS;
        startrot = LOCROT;
        startscale = LOCSCALE;
    }
    void Update()
    {
        dsine.Update(Time.deltaTime * speed);
        // The rest rotation is mirrored by facing, and the sine swing adds up to ±rotation
        // degrees.
        float rot = startrot * granny.LOOKDIR;
        LOCROT = (rot + Mathf.Sin(dsine.sine1) * rotation);
        Vector2 floatOff = Vector2.zero;
        if (playerChasing > 0 && granny.isIdle)
        {
            Agent player = God.ClosestIkk(POS, 25f);
            if (player != null)
            {
                // Leans toward the nearest player within 25 units. A distance of 20 with
                // playerChasing 1 gives 2, which is clamped to a unit vector. When no player is
                // found, the lean resets to zero.
                Vector2 playerDiff = (player.POS - POS) * (0.1f * playerChasing);
                if (playerDiff.magnitude > 1)
                {
                    playerDiff = playerDiff.normalized;
                }
                floatOff = playerDiff;
            }
            playerOffset = floatOff;
        }
        else if (!granny.isIdle)
        {
            Vector2 velDir = granny.VEL;
            if (velDir.magnitude > 1)
                velDir = velDir.normalized;
            // While moving, the lean drifts 2.5% per frame toward velocity (clamped to length 1)
            // times playerChasing.
            playerOffset = Vector2.Lerp(playerOffset, velDir * playerChasing, 0.025f);
        }

        Vector2 parentPOS = transform.parent.position;

        // The rest offset is mirrored in x and rotated by the parent's z angle; it is not scaled
        // by the parent.
        Vector2 desiredOffset = Uhh.RotatedVector(new Vector2(startpos.x * granny.LOOKDIR, startpos.y), transform.parent.rotation.eulerAngles.z);

        Vector2 movementTwitch = offset + (dsine.Dir() * (movement * 0.1f));
        movementTwitch.x *= granny.LOOKDIR;

        POS = Vector2.Lerp(POS, parentPOS + desiredOffset + playerOffset + movementTwitch, z);
        if (squishiness > 0)
        {
            Vector2 dir = new Vector2(Mathf.Cos(dsine.sine2), Mathf.Sin(dsine.sine2));
            LOCSCALE = startscale + dir * (squishiness * 0.1f);
        }

        ANIM.lookdir = Mathf.RoundToInt(granny.LOOKDIR);
    }
}
