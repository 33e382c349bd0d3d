/*
 * Positions the big crow's torso above the midpoint of its two feet, bobbing with a sine. It
 * shifts the torso to keep about six units of horizontal distance from the head and pulls it
 * partway toward the head's height. It also toggles which foot may step. It opens and speeds up
 * both wings when a foot is airborne or the torso rises too far above the left foot. Wing base
 * rotations are read in Start, after BirdBossPart sets them in Awake.
 */
using UnityEngine;

public class BigCrowTorso : MonoBehaviour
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

    public BigCrowHead head;
    public BigCrowFoot left;
    public BigCrowFoot right;

    public float yOffset = 6f;

    public BirdBossPart leftWing;
    public BirdBossPart rightWing;

    public float flapDistance = 9f;
    float leftbaserot;
    float rightbaserot;

    DoubleSine dsine;
    ResolverFloater resolver;

    float legSwitchTimer;

    bool flapWings = false;
    public bool FLAP_WINGS => flapWings;

    // Start is called before the first frame update
    void Start()
    {
        resolver = GetComponent<ResolverFloater>();
        dsine = new DoubleSine();
        leftbaserot = leftWing.baserot;
        rightbaserot = rightWing.baserot;
    }

    // Update is called once per frame
    void Update()
    {
        dsine.Update(Time.deltaTime);

        Vector2 target =
            (left.POS + right.POS) * 0.5f
            + Vector2.up * (yOffset + Mathf.Sin(dsine.sine1));

        float y = Mathf.Abs(left.POS.y - POS.y);
        flapWings = y > flapDistance;

        float headdiff = head.POS.x - target.x;

        float restDist = 6f;
        // Past 6 units, the target moves half the excess toward the head; inside 6 units, it moves
        // half the shortfall away. headdiff 10 gives +2 and headdiff 2 gives −2; Mathf.Sign(0) is
        // 1, so 0 gives −3.
        if (Mathf.Abs(headdiff) > restDist) {
            target.x += (headdiff - restDist * Mathf.Sign(headdiff)) * 0.5f;
        }
        else
        {
            target.x -= (restDist * Mathf.Sign(headdiff) - headdiff) * 0.5f;
        }

        target.y += (head.POS.y - target.y) * 0.35f;

        Vector2 diff = target - POS;

        // Eases 5 percent per frame toward a velocity 32 times the offset.
        resolver.VEL = Vector2.Lerp(resolver.VEL, diff * 32, 0.05f);

        if (left.GROUNDED && right.GROUNDED)
        {
            // Every 0.1 s with both feet down, each foot's canMove is inverted; whether the feet
            // alternate depends on their starting values.
            legSwitchTimer += Time.deltaTime;
            if(legSwitchTimer > 0.1f)
            {
                legSwitchTimer = 0f;
                left.canMove = !left.canMove;
                right.canMove = !right.canMove;
            }
        }
        else
        {
            // Any foot in the air forces flapping.
            flapWings = true;
        }

        if (flapWings)
        {
            leftWing.speed = Mathf.Lerp(leftWing.speed, 20, 0.1f);
            rightWing.speed = Mathf.Lerp(rightWing.speed, 20, 0.1f);

            // Flapping spreads the wings 90 degrees from their rest angles and speeds their wave
            // toward 20; otherwise both ease back to speed 1 and their rest angles.
            leftWing.baserot = Mathf.Lerp(leftWing.baserot, leftbaserot - 90f, 0.1f);
            rightWing.baserot = Mathf.Lerp(rightWing.baserot, rightbaserot + 90, 0.1f);
        }
        else
        {
            leftWing.speed = Mathf.Lerp(leftWing.speed, 1, 0.1f);
            rightWing.speed = Mathf.Lerp(rightWing.speed, 1, 0.1f);
            leftWing.baserot = Mathf.Lerp(leftWing.baserot, leftbaserot, 0.1f);
            rightWing.baserot = Mathf.Lerp(rightWing.baserot, rightbaserot, 0.1f);
        }
    }
}
