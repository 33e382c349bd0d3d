/*
 * Steers a sprite that hovers and weaves above a target transform and darts away from the nearest
 * agent that `God.ClosestIkk` returns. Each on-screen frame, `Update` advances a `DoubleSine`,
 * recolours the sprite and line from `ColorScheme`, builds a goal point and eases the agent's
 * resolver velocity toward it. `FixedUpdate` then lets the resolver apply that velocity. Off
 * screen, the tail is switched off and the velocity is held at zero.
 */
using UnityEngine;

public class SallyBaby : MonoBehaviour
{
    public int index;
    SpriteRenderer ren;
    float speed = 1f;
    LineRenderer line;
    DoubleSine dsine;
    public Agent agent;
    WormTail wormtail;
    float particleTimer = 0f;
    bool bigParticle = false;
    float fleeCooldown = 0f;
    public Transform target=null;
    public int colorIndex = 0;

    public Vector2 POS
    {
        set { this.transform.position = value; }
        get { return this.transform.position; }
    }
    public float ROT
    {
        set { this.transform.rotation = Quaternion.Euler(0, 0, value); }
        get { return this.transform.rotation.eulerAngles.z; }
    }
    public Vector2 LOCPOS
    {
        set { this.transform.localPosition = value; }
        get { return this.transform.localPosition; }
    }
    public float LOCROT
    {
        set { this.transform.localRotation = Quaternion.Euler(0, 0, value); }
        get { return this.transform.localRotation.eulerAngles.z; }
    }

    void Awake()
    {
        dsine = new DoubleSine();
        agent = GetComponent<Agent>();
        ren = GetComponent<SpriteRenderer>();
        line = GetComponent<LineRenderer>();
        line.useWorldSpace = true;
        wormtail = GetComponent<WormTail>();
        // The integer `Random.Range` excludes its upper bound, so this gives 0 to 4, the same
        // range the wrap in `Update` keeps.
        colorIndex = Random.Range(0, 5);
    }
    public void SetIndex(int index)
    {
        this.index = index;
    }
    void Update()
    {
        // Returning before `dsine.Update` also freezes the bobbing phase until the agent is back
        // on screen.
        if (agent.OFFSCREEN)
        {
            wormtail.enabled = false;
            agent.RESOLVER.VEL = Vector2.zero;
            return;
        }
        wormtail.enabled = true;
        dsine.Update(Time.deltaTime);
        Color col = ColorScheme.Player(colorIndex);
        ren.color = col;
        line.endColor = line.startColor = col;

        float height = 6f;
        // The height swings between 1.5 and 10.5, since 6 ± 4.5 times a sine.
        height += Mathf.Sin(dsine.sine1 * 0.2f) * 4.5f;
        // With no target, the goal starts at the current position, so only the sine offset below
        // moves the sprite.
        Vector2 tarPos = POS;
        Vector2 toTarget = Vector2.zero;
        if(target != null)
        {
            tarPos = target.position;
            tarPos += Vector2.up * height;
            if (fleeCooldown > 0)
            {
                fleeCooldown -= Time.deltaTime;
            } else
            {
                Agent ikk = God.ClosestIkk(POS, 20);
                if (ikk != null)
                {
                    Vector2 away = POS - ikk.POS;
                    // Halving before the checks means the thresholds 10 and 1 act at real
                    // distances of 20 and 2. A player 6 units away gives mag 3 and pushes the
                    // target 7 units away.
                    away *= 0.5f;
                    float mag = away.magnitude;
                    if (mag < 10)
                    {
                        tarPos += away.normalized * (10 - mag);
                    }
                    if (mag < 1)
                    {
                        agent.RESOLVER.VEL = away.normalized * 25;
                        // Skips the player check for 0.25 seconds so the dart and colour change
                        // fire once per touch rather than every frame.
                        fleeCooldown = 0.25f;
                        SFXBrain.Play("dittosFolder/SallySpiritTouch", this, "", 0, "", 0);
                        colorIndex++;
                        if (colorIndex >= 5)
                        {
                            colorIndex = 0;
                        }
                    }
                }
            }
            
        }
        
        // The weave offset is scaled by the height, so a higher hover also swings wider.
        tarPos += dsine.Dir(0) * speed*height;
        toTarget = tarPos - POS;
        // Only 7.5% of the gap is closed each frame, so a dart velocity set above mostly survives
        // this blend and fades over later frames.
        agent.RESOLVER.VEL = Vector2.Lerp(agent.RESOLVER.VEL, toTarget, 0.075f);
        ROT = Mathf.LerpAngle(ROT, Uhh.AngleFromVector(agent.RESOLVER.VEL), 0.1f);
        // The tail trails opposite the motion at twice its speed, eased by 20% per frame.
        wormtail.vel = Vector2.Lerp(wormtail.vel, -agent.RESOLVER.VEL * 2, 0.2f);

    }
    void FixedUpdate()
    {
        // Velocity is chosen in `Update` but applied here at the fixed physics rate.
        agent.RESOLVER.Physics();
    }
}
