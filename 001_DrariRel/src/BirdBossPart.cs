/*
 * Idle motion for a boss part. A phase from dsine, scaled by speed, drives an elliptical drift
 * sized by movement and a wobble of rotation degrees around baserot. Parts with a Resolver get the
 * drift as eased velocity and run physics in FixedUpdate. Parts without one ease their local
 * position around startpos. Other scripts rewrite speed and baserot at run time.
 */
using UnityEngine;

public class BirdBossPart : MonoBehaviour
{
    public Vector2 POS
    {
        get => transform.position;
        set => transform.position = value;
    }
    public Vector2 LOCPOS
    {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }
    /// <summary>
    /// ROT here is local rotation, not the world rotation the other parts use.
    /// </summary>
    public float ROT
    {
        get => transform.localRotation.eulerAngles.z;
        set => transform.localRotation = Quaternion.Euler(0, 0, value);
    }

    [HideInInspector]
    public Resolver resolver;
    [HideInInspector]
    public Anim anim;

    bool hasResolver;

    [HideInInspector]
    public float baserot;
    [HideInInspector]
    public Vector2 startpos;
    public bool rotate = true;

    public float rotation = 3f;
    public Vector2 movement = Vector2.one;
    public float speed = 3f;

    DoubleSine dsine;

    /// <summary>
    /// Uses Awake rather than Start, so startpos and baserot are set before other scripts read
    /// baserot in their Start.
    /// </summary>
    void Awake()
    {
        resolver = GetComponent<Resolver>();
        anim = GetComponent<Anim>();
        hasResolver = resolver != null;
        startpos = LOCPOS;
        baserot = ROT;
        dsine = new DoubleSine();
    }

    // Update is called once per frame
    void Update()
    {
        dsine.Update(Time.deltaTime * speed);
        float framerot = Mathf.Sin(dsine.sine1) * rotation;
        Vector2 framemovement = new Vector2
            (
            Mathf.Cos(dsine.sine1) * movement.x,
            Mathf.Sin(dsine.sine1) * movement.y
            );

        if (hasResolver)
        {
            resolver.VEL = Vector2.Lerp(resolver.VEL, framemovement, 0.1f);
        }
        else
        {
            LOCPOS = Vector2.Lerp(LOCPOS, startpos + framemovement, 0.1f);
        }
        if (rotate)
        {
            ROT = Mathf.LerpAngle(ROT, baserot + framerot, 0.2f);
        }
    }

    private void FixedUpdate()
    {
        if(resolver != null)
        {
            resolver.Physics();
        }
    }
}
