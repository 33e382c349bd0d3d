/*
 * Writes a velocity to its MovingSolid each physics step. That velocity is a sine sway scaled by
 * movement, plus, with a parent part, a spring toward the parent's position and the offset taken
 * at Start. Chained parts therefore trail one another. The same velocity is copied into the
 * Agent's resolver when there is one.
 */
using UnityEngine;

public class MovingRobotPart : MonoBehaviour
{
    public MovingRobotPart parent;

    public float moveSpeed = 1;
    Vector2 offset;
    public Vector2 movement;
    float curspeed;

    MovingSolid movingSolid;
    Agent agent;

    float sine;

    Vector2 toParent = Vector2.zero;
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

    void Start()
    {
        agent = GetComponent<Agent>();

        movingSolid = GetComponent<MovingSolid>();

        sine = Uhh.RandomSine();

        if (parent != null)
        {
            offset = POS - parent.POS;
        }
    }

    void FixedUpdate()
    {
        // Ranges from 0.5 to 1.5; it scales both the spring and the sway so the strength breathes.
        float extraSine = 1 + Mathf.Sin(sine * 1.24142f) * 0.5f;

        float sinemovex = Mathf.Sin(sine * (moveSpeed) * 2.4124f) * movement.x;
        float sinemovey = Mathf.Cos(sine * (moveSpeed) * 3.4124f) * movement.y;

        if (parent != null)
        {
            // Moves 2.5% per step toward 12× the gap, so the pull builds up smoothly instead of
            // snapping.
            toParent = Vector2.Lerp(
                      toParent,
                        (parent.POS + offset - POS) * 12 * extraSine, 0.025f);

        }

        movingSolid.VEL = toParent +
         new Vector2(sinemovex, sinemovey) * extraSine *
            curspeed;

        sine += Time.deltaTime * curspeed;

        // curspeed starts at 0 and closes 20% of its gap to 1 per step, so the sway and phase ramp
        // in.
        curspeed = Mathf.Lerp(curspeed, 1, 0.2f);

        if (agent != null && agent.RESOLVER != null)
        {
            agent.RESOLVER.VEL = movingSolid.VEL;
        }
    }
}
