/*
 * Foot of the big crow that steps by jumping. While grounded and allowed to move, it hops once it
 * strays more than maxLength horizontally from its rest spot beside legConnection. While airborne,
 * its horizontal velocity is pulled back toward that spot. BigCrowTorso flips canMove, and a step
 * sound plays on takeoff and on landing after more than half a second in the air.
 */
using UnityEngine;

public class BigCrowFoot : MonoBehaviour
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

    public bool GROUNDED => resolver.GROUNDED;

    public float maxLength = 11f;
    public float minDist = 2f;

    public bool canMove = false;

    public float restrictSpeed = 55f;

    public Transform legConnection;
    BigCrow crow;
    ResolverWalker resolver;

    Vector2 startOffset;

    // Start is called before the first frame update
    void Start()
    {
        crow = GetComponentInParent<BigCrow>();
        resolver = GetComponent<ResolverWalker>();
        // The rest offset is captured once from the scene layout; all later drift is measured
        // against it.
        startOffset = transform.position - legConnection.position;
    }

    private void FixedUpdate()
    {
        resolver.Physics();
    }

    float timeSinceGrounded = 0f;
    // Update is called once per frame
    void Update()
    {
        Vector2 origin = legConnection.position;
        Vector2 diff = POS - (origin + startOffset);

        if (resolver.GROUNDED)
        {
            if(canMove && System.Math.Abs(diff.x) > maxLength)
            {
                resolver.Jump(15);
                SFXBrain.Play("sfx/Friendemies/boidBoss/step", this);
            }
        }
        else
        {
            // Horizontal spring: with diff.x 4, a 1/60 s frame and restrictSpeed 55, velocity x
            // drops by about 3.67 per frame.
            resolver.VEL -= Vector2.right * (diff.x * Time.deltaTime * restrictSpeed);
        }

        if (GROUNDED)
        {
            if(timeSinceGrounded > 0.5f)
            {
                SFXBrain.Play("sfx/Friendemies/boidBoss/step", this);
            }
            timeSinceGrounded = 0f;
        }
        else
        {
            timeSinceGrounded += Time.deltaTime;
        }
    }
}
