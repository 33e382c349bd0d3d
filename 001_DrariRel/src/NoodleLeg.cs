/*
 * Moves a procedural foot. A grounded foot stays at lastground until the body is more than maxDist
 * away. Then it casts a ray along gravity plus a velocity lookahead to find a new hold, and fires
 * onStep if the hold moved more than 0.1. Each frame the Noodle's end eases toward the foot. The
 * end is lifted against gravity in proportion to how far it lags. PullUp lets an owner force a
 * step.
 */
using UnityEngine;

public class NoodleLeg : MonoBehaviour
{
    public delegate void LegEvent();
    public LegEvent onStep;

    public float maxDist = 3;
    public float legLength = 2;
    /// <summary>
    /// Lookahead is VEL × deltaTime × reach; for example, VEL (4,0) at 60 fps with reach 15 places
    /// the foot 1 unit ahead.
    /// </summary>
    public float reach = 15;
    Agent agent;

    Noodle noodle;

    /// <summary>
    /// Represents the position of the Leg
    /// </summary>
    Vector2 lastground;

    bool isgrounded;

    float lookTimer;

    public Vector2 POS
    {
        set { transform.position = value; }
        get { return transform.position; }
    }

    public float ROT
    {
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
        get { return transform.rotation.eulerAngles.z; }
    }

    public Noodle NOODLE { get { return noodle; } }

    void Awake()
    {
        // Set in Awake so that NOODLE is ready when another component's Start reads it.
        agent = GetComponentInParent<Agent>();
        noodle = GetComponent<Noodle>();
    }

    void Start()
    {
        lastground = POS;
        noodle.END = POS;

        noodle.ResetLine();
    }

    void Update()
    {
        if (isgrounded)
        {
            float dist = (lastground - POS).magnitude;

            if (dist > maxDist)
            {
                isgrounded = false;
            }
            else
            {
                Debug.DrawRay(POS, (lastground - POS), Color.magenta);
            }
        }
        else
        {
            if (agent.STUNNED)
            {
                isgrounded = false;
                // A stunned leg trails behind the body at half its length opposite the animation
                // direction, easing 40% per frame.
                lastground = Vector2.Lerp(lastground, POS - agent.ANIM.ROT * legLength * 0.5f, 0.4f);
            }
            else
            {
                Vector2 velprediction = agent.RESOLVER.VEL * Time.deltaTime * reach;

                Vector2 rayDir = agent.RESOLVER.gravity + velprediction;

                // The ray length grows by the lookahead so that fast bodies can reach farther.
                var hit = Physics2D.Raycast(POS, rayDir, legLength + velprediction.magnitude, God.SOLIDMASK + God.PLATFORMMASK);
                if (hit)
                {
                    var lastgroundCache = lastground;
                    lastground = hit.point + Uhh.RandomVector(0.1f);
                    isgrounded = true;
                    if (onStep != null)
                    {
                        // Re-landing within 0.1 of the old hold counts as no step and makes no
                        // sound.
                        if ((lastgroundCache - lastground).magnitude > 0.1f)
                            onStep();
                    }
                }
                else
                {
                    lastground = Vector2.Lerp(lastground, POS - agent.ANIM.ROT * legLength * 0.5f, 0.1f);
                }
            }

        }

        // Lag as a fraction of maxDist: a lag of 1.5 with maxDist 3 gives 0.5, which raises the
        // end by gravity × 1 against gravity.
        float noodlelegCompression = (lastground - noodle.END).magnitude / maxDist;

        noodle.END = Vector2.Lerp(noodle.END, lastground - agent.RESOLVER.gravity * 2 * noodlelegCompression, 0.4f);
        noodle.JustUpdate();
        noodle.SetColor(agent.ANIM.COLOR);
    }

    public bool ISGROUNDED
    {
        get { return isgrounded; }
    }

    /// <summary>
    /// Removes the chicken leg from being grounded in order to start 'stepping'
    /// </summary>
    public void PullUp()
    {
        isgrounded = false;
    }
}
