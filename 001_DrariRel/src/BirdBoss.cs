/*
 * Controls a two-legged bird boss built from separate physics parts. Each frame it springs the
 * torso six units above the feet's midpoint, drags the head toward headTarget, and keeps the head
 * within reach of the torso. UpdateBehaviour then steps the feet on a random timer, alternating
 * sides. After the first hurt, it also aims headTarget at the closest controllable agent and turns
 * the head to face it. headTarget drifts back every frame toward a rest point left of and above
 * the torso, so a chase ends on its own once no target is found.
 */
using UnityEngine;

public class BirdBoss : MonoBehaviour
{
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

    public BirdBossPart head;
    public HangingWire neck;
    public BirdBossPart torso;
    public BirdFoot leftFoot;
    public BirdFoot rightFoot;

    public float footspeed = 10;
    public float footjump = 20;

    bool footSwitch = true;

    float chaseTimer = 0f;
    public bool CHASING => chaseTimer > 0f;

    bool lookForPlayer;

    Agent body;
    Vector2 headTarget;

    float eventTimer;

    // Start is called before the first frame update
    void Start()
    {
        body = GetComponent<Agent>();
        headTarget = head.POS;
        body.onHurt += OnHurt;
        body.onDeath += OnDeath;
    }

    // Update is called once per frame
    void Update()
    {

        Vector2 middleFootPos = rightFoot.POS + (leftFoot.POS - rightFoot.POS) * 0.5f;
        Vector2 targetTorsoPos = middleFootPos + Vector2.up * 6;
        Vector2 torsoDiff = targetTorsoPos - torso.POS;
        // Scaled to 2 per frame at 60 frames per second, so the torso pull does not depend on
        // frame rate.
        torso.resolver.VEL += torsoDiff * (2 * 60 * Time.deltaTime);

        Vector2 headDiff = headTarget - head.POS;
        // Caps the pull at length 10 so a far target does not fling the head.
        if (headDiff.magnitude > 10)
        {
            headDiff = headDiff.normalized * 10;
        }
        head.resolver.VEL += headDiff * Time.deltaTime * 10;

        Vector2 neckDiff = torso.POS - head.POS;
        // The neck has 5 units of slack; beyond that, the head is drawn back toward the torso.
        if(neckDiff.magnitude > 5)
        {
            head.resolver.VEL += neckDiff * Time.deltaTime;
        }

        UpdateBehaviour();

        // Runs after UpdateBehaviour, so a freshly set target is already eased 2.5 percent toward
        // the rest point in the same frame.
        headTarget = Vector2.Lerp(headTarget, torso.POS + Vector2.left * 4.0f + Vector2.up * 4, 0.025f);

        // Wobbles the head's angle by up to 5 degrees while it is still travelling.
        if(headDiff.magnitude > 0.5f)
        {
            head.ROT = Mathf.LerpAngle(head.ROT, Mathf.Sin(Time.time) * 5, 0.1f);
        }
    }

    void OnHurt(Agent caller)
    {
        if (lookForPlayer == false)
        {
            // Only the first hurt moves the camera onto the boss.
            CameraBrain.Follow(body);
        }
        lookForPlayer = true;
    }

    void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/boidBoss/die", this);
    }

    void UpdateBehaviour()
    {
        eventTimer -= Time.deltaTime;

        Vector2 torso2head = head.POS - torso.POS;
        Vector2 head2target = headTarget - head.POS;

        // Airborne feet ease toward the head's travel direction at speed 14, carrying the legs
        // along with the head.
        if (!rightFoot.resolver.GROUNDED)
        {
            rightFoot.resolver.VEL = Vector2.Lerp(rightFoot.resolver.VEL, head2target.normalized * 14, 0.025f);
        }
        if (!leftFoot.resolver.GROUNDED)
        {
            leftFoot.resolver.VEL = Vector2.Lerp(leftFoot.resolver.VEL, head2target.normalized * 14, 0.025f);
        }

        // A step or target check happens every 0.5 to 1 s, not every frame.
        if (eventTimer < 0)
        {
            eventTimer = Random.Range(0.5f, 1f);

            // Feet only step while the head is more than 1 unit from its target, so a resting head
            // leaves them still.
            if(head2target.magnitude > 1f)
            {
                if (footSwitch)
                {
                    Vector2 rightFootToTorso = torso.POS - rightFoot.POS;
                    // A foot farther than 12 units from the torso gets the whole foot-to-torso
                    // vector as velocity, snapping it back instead of stepping.
                    if (rightFootToTorso.magnitude > 12)
                    {
                        rightFoot.resolver.VEL = rightFootToTorso;
                    }
                    else
                    {
                        if (rightFoot.resolver.GROUNDED)
                        {
                            rightFoot.resolver.Jump(footjump * Random.Range(0.9f, 1.1f));
                        }
                        rightFoot.resolver.VEL += torso2head.normalized * footspeed * Random.Range(0.6f, 1.4f);
                    }
                }
                else
                {
                    
                    Vector2 leftFootToTorso = torso.POS - leftFoot.POS;
                    if (leftFootToTorso.magnitude > 12)
                    {
                        leftFoot.resolver.VEL = leftFootToTorso;
                    }
                    else
                    {
                        if (leftFoot.resolver.GROUNDED)
                        {
                            leftFoot.resolver.Jump(footjump * Random.Range(0.9f, 1.1f));
                        }
                        leftFoot.resolver.VEL += torso2head.normalized * footspeed * Random.Range(0.6f, 1.4f);
                    }
                }
                // Sides flip only when a step was taken.
                footSwitch = !footSwitch;
            }

            if (lookForPlayer)
            {
                Agent t = God.ClosestIkk(body, 50, God.NotStunned, God.Controllable);
                if(t != null)
                {
                    headTarget = t.POS;
                    // head2target is refreshed so the facing check below uses the new target.
                    head2target = headTarget - head.POS;
                    chaseTimer = 1f;
                }

                if (head2target.magnitude > 1f)
                {
                    // A target to the left keeps scale 1; one to the right mirrors the head.
                    if(head2target.x < 0)
                    {
                        head.transform.localScale = new Vector3(1, 1, 1);
                    }
                    else
                    {
                        head.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
            }
        }
    }

    void HeadButt(Agent target)
    {
        headTarget = target.POS;
    }
}
