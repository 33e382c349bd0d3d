/*
 * Animates one body part of the clerk so it trails its parent transform with sine wobble and
 * follows the clerk's facing. Awake caches the Anim and the parent ShopClerk, and Start stores the
 * rest local position, rotation and scale. Each frame, Update eases offset toward offsetTarget and
 * builds a world target from several parts. These are the parent position, the rest offset
 * mirrored by LOOKDIR and rotated by the parent's angle, and the wobble. The part then lerps
 * toward that target by z. ShopClerk calls Move, Load and Stretch to set expressions.
 */
using UnityEngine;

public class ShopClerkPart : MonoBehaviour
{
    #region vars

    float startrot;
    float shakemod;

    Vector2 startpos;
    Vector2 startscale;
    Vector2 playerOffset;

    DoubleSine dsine;

    ShopClerk clerk;

    Vector2 away;

    Vector2 offset;
    Vector2 offsetTarget;

    Agent agent;

    Anim anim;

    /// <summary>
    /// speed scales sine time, movement and squishiness are wobble sizes times 0.1, rotation is
    /// sway in degrees, and z is the per-frame follow fraction.
    /// </summary>
    public float speed = 1;
    public float movement = 1;
    public float squishiness;
    public float rotation = 10;

    public float z = 0.1f;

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

    public Vector2 LOCSCALE
    {
        get
        {
            return transform.localScale;
        }
        set
        {
            transform.localScale = value;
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

    #region init

    public Anim ANIM
    {
        get
        {
            return anim;
        }
    }

    void Awake()
    {
        anim = GetComponent<Anim>();
        agent = GetComponentInParent<Agent>();
        // Update reads clerk.LOOKDIR every frame, so a ShopClerk must exist in the parent chain.
        clerk = GetComponentInParent<ShopClerk>();

        dsine = new DoubleSine();
    }

    void Start()
    {
        startpos = LOCPOS;
        startrot = LOCROT;
        startscale = LOCSCALE;
    }

    #endregion init

    #region update

    void Update()
    {
        // Offset changes ease in at 20% of the remaining gap per frame.
        offset = Vector2.Lerp(offset, offsetTarget, 0.2f);

        dsine.Update(Time.deltaTime * speed);

        int lookdir = clerk.LOOKDIR;

        // The getter returns 0 to 360, so a rest angle of -10 is stored as 350; mirroring gives
        // -350, the same angle as +10.
        float rot = startrot * lookdir;

        LOCROT = rot + Mathf.Sin(dsine.sine1) * rotation;

        Vector2 goTo = transform.parent.position;

        // The rest x is flipped by facing and then rotated by the parent's z angle; the parent's
        // scale is not applied.
        Vector2 rotatedOffset = Uhh.RotatedVector(new Vector2(startpos.x * lookdir, startpos.y), transform.parent.rotation.eulerAngles.z);

        Vector2 wobbledOffset = offset + dsine.Dir(0) * (movement * 0.1f);
        wobbledOffset.x *= lookdir;

        // z of 1 snaps to the target; smaller values trail it.
        POS = Vector2.Lerp(POS, goTo + rotatedOffset + playerOffset + wobbledOffset, z);

        if(squishiness > 0)
        {
            Vector2 dir = new Vector2(Mathf.Cos(dsine.sine2), Mathf.Sin(dsine.sine2));

            // Scale wobbles around the rest scale, with x on cos and y on sin; squishiness 1 gives
            // ±0.1.
            LOCSCALE = startscale + dir * (squishiness * 0.1f);
        }

        anim.lookdir = Mathf.RoundToInt(lookdir);
    }

    public void Move(float x, float y, float z = 0.45f)
    {
        // y is negated, so a positive y moves the part down before mirroring.
        offsetTarget = new Vector2(x, -y);

        // Replaces the follow fraction; Load always calls Move with the default, so any Load
        // resets it to 0.45.
        this.z = z;
    }

    public void Load(string animName, float x, float y)
    {
        // The squash applies only when the animation actually changes.
        if(anim.CURANIMNAME != animName)
        {
            Stretch();
        }

        anim.Load(animName, true, true);

        Move(x, y);
    }

    public void Stretch(float x = 0.8f, float y = 1.2f)
    {
        anim.SCALE = new Vector2(x, y);
    }

    #endregion update
}
