/*
 * Moves a hand that drifts around a rest point, reaches for the closest player agent within range,
 * and carries it toward lookPosition. Two Noodle segments meet at a sagging joint between the
 * shoulder and the hand. Update checks the target, steers the hand, rebuilds the arm and then
 * calls FindIkks to pick up or drop targets. GrabTarget runs every frame while holding, pinning
 * and disabling the target. DropTarget restores the target and starts a 0.5 s cooldown. The
 * hasTarget, holdingTarget, target and cooldown fields carry this state between frames.
 */
using System;
using UnityEngine;

public class DudeHand : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }
    /// <summary>
    /// The setter writes only holdingTarget. If it is set to true while target is null, the next
    /// Update clears both flags.
    /// </summary>
    public bool HOLDING {get {return holdingTarget;} set {holdingTarget = value;}}

    /// <summary>
    /// DropTarget sets the cooldown to 0.5 s, and Update counts it down. While it is running,
    /// FindIkks neither acquires a target nor checks range.
    /// </summary>
    private bool ON_COOLDOWN { get { return cooldown > 0; } }
    private Vector2 LOOKPOS { get { return lookPosition.position; } }
    private Vector2 STARTPOS { get { return startoffset; } }
    public Anim ANIM { get { return anim; } }
    public Dude head;
    public Transform connection;
    public Transform lookPosition;
    public Noodle upperArm;
    public Noodle lowerArm;
    /// <summary>
    /// The sign picks which side the elbow sags toward. GrabTarget sets it to -1, and DropTarget
    /// sets it back to 1 when grabIkks is set.
    /// </summary>
    public float bendDirection;
    public bool grabIkks = true;
    private float cooldown;

    public SpriteRenderer holdingFingers;
    
    private DoubleSine dsine;
    private Vector2 startoffset;
    private Vector2 vel;
    private Vector2 joint;
    /// <summary>
    /// Reach value: targets are acquired within 1.5*length, dropped beyond 2*length from STARTPOS,
    /// and the arm sags by up to this much extra.
    /// </summary>
    public float length = 10;
    private bool hasTarget;
    private bool holdingTarget;
    private Agent target;
    private Anim anim;


    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Anim>();
        startoffset = POS - head.POS;
        startoffset = POS;
        dsine = new DoubleSine();
        // UpdateArm(1) snaps the joint into place before ResetLine, so the noodles start from real
        // endpoints.
        UpdateArm(1);
        lowerArm.ResetLine();
        upperArm.ResetLine();

        anim.AddAnim(1, 1, "moving");
        anim.AddAnim(2, 1, "grabbing");

        // The fingers are reparented under the animated renderer so they follow its sprite.
        holdingFingers.transform.SetParent(anim.REN.transform);
    }

    // Update is called once per frame
    void Update()
    {
        dsine.Update(Time.deltaTime);
        if(hasTarget)
        {
            // This clears a target that became a droplet or is nowhere. This path sets no
            // cooldown.
            if(target.IKK.DROPLET || God.IsNowhere(target))
            {
                target = null;
                hasTarget = false;
            }
        }
        if(holdingTarget && target == null)
        {
            holdingTarget = false;
            hasTarget = false;
        }

        // Later assignments win: rest point, then the target while reaching, then lookPosition
        // while holding.
        Vector2 handtarget = STARTPOS + dsine.Dir(0)*1;
        if(hasTarget && !holdingTarget) handtarget = target.POS + dsine.Dir(0) * 0.2f;
        if(holdingTarget) handtarget = LOOKPOS + dsine.Dir(0)*0.25f;
        Vector2 grabdif = handtarget - POS;
        // Inside one unit the hand brakes. At a distance of 0.5, d is 0.5, vel eases toward
        // grabdif*8 at a rate of 0.1 and is then scaled by 0.9. Normalizing afterwards caps the
        // shared steer below at unit length.
        if(grabdif.magnitude < 1)
        {
            float d = 1-grabdif.magnitude;
            vel = Vector2.Lerp(vel, grabdif*8, 0.2f * d);
            vel *= 1 - d * 0.2f;
            if(hasTarget)
            {
                GrabTarget();
            }
            grabdif.Normalize();
        }
        // The steering vector is capped at length 2, so the far-range velocity target is at most
        // 8.
        if(grabdif.magnitude > 2) grabdif = grabdif.normalized * 2;
        if(holdingTarget) GrabTarget();
        vel = Vector2.Lerp(vel, grabdif*4, 0.05f);
        POS += vel * Time.deltaTime;
        
        UpdateArm(0.05f);
        // The hand points along the joint-to-hand direction, plus a sway of up to 12.5 degrees
        // signed by anim.lookdir.
        ROT = Uhh.AngleFromVector((POS - joint).normalized) - Mathf.Sin(dsine.sine2 * 0.25f) * 12.5f * anim.lookdir;
        upperArm.JustUpdate();
        lowerArm.JustUpdate();
        upperArm.SetColor(anim.COLOR);
        lowerArm.SetColor(anim.COLOR);
        // Both segments take the same bend magnitude with opposite signs, so the two halves of the
        // arm curve consistently.
        upperArm.legbend = Mathf.Abs(upperArm.legbend) * bendDirection * -1;
        lowerArm.legbend = Mathf.Abs(upperArm.legbend) * bendDirection;

        FindIkks();
        if(anim.CURANIMNAME == "grabbing")
        {
            holdingFingers.color = anim.COLOR;
            holdingFingers.flipX = false;
            anim.REN.flipX = false;
        }
        else 
        {
            holdingFingers.color = Color.clear;
            holdingFingers.flipX = true;
            anim.REN.flipX = true;
        }
        anim.TARSCALE = Vector2.one * 0.75f;

        if(ON_COOLDOWN)
        {
            cooldown -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Runs every frame while reaching within one unit or while holding. With grabIkks off it only
    /// plays the moving animation.
    /// </summary>
    private void GrabTarget()
    {
        if(!grabIkks)
        {
            anim.Load("moving", true, true);
            return;
        }
        // Dashing or pressing jump frees the target, which then goes through DropTarget's restore
        // and cooldown.
        if(target.IKK.DASHING || target.IKK.JUMPBUTTON)
        {
            DropTarget();
        }
        else
        {
            anim.Load("grabbing", true, true);
            head.Talking(target);
            target.SetHitboxEnabled(false);
            target.RESOLVER.Freeze(0.05f);
            target.RESOLVER.DISABLED = true;
            target.IKK.ResetMoves();
            target.RESOLVER.GROUNDED = false;
            target.RESOLVER.VEL = Vector2.zero;
            // Each call pulls the target 40% of the way to the hand while its resolver stays
            // disabled.
            target.POS = Vector2.Lerp(target.POS, POS, 0.4f);
            target.ANIM.TARROT = Uhh.VectorFromAngle(ROT);
            // The sound, colour reset and achievement fire only on the first grab frame, because
            // holdingTarget is set to true just after.
            if(!holdingTarget)
            {
                SFXBrain.Play("dittosFolder/grab", this);
                ColorScheme.ResetColorScheme();
                Achievements.Unlock("friendPickup");
            }
            holdingTarget = true;
            bendDirection = -1;
        }
    }

    /// <summary>
    /// t is the joint's lerp factor: 1 snaps, 0.05 eases it over many frames.
    /// </summary>
    private void UpdateArm(float t)
    {
        upperArm.START = connection.transform.position;
        lowerArm.START = POS;
        Vector2 dif = upperArm.START - lowerArm.START;
        // Sag grows as the hand nears the shoulder. With length 10 and a gap of 4, sag is 8 and
        // the joint sits 4 units off the midpoint. At full stretch or beyond, sag is 2.
        float sag = 2 + Mathf.Clamp(length - dif.magnitude, 0, length);
        joint = Vector2.Lerp(joint, POS + dif * 0.5f + Uhh.Perp(dif.normalized) * (sag * bendDirection * 0.5f), t);
        Vector2 sallydif = joint - head.POS;
        // This pushes the joint to at least 6 units from the head.
        if(sallydif.magnitude < 6)
        {
            joint += sallydif.normalized * (6 - sallydif.magnitude);
        }
        upperArm.END = lowerArm.END = joint;
    }

    /// <summary>
    /// Without a target, this acquires the closest seeable player within 1.5*length. With one, it
    /// drops the target once it is more than 2*length from STARTPOS.
    /// </summary>
    private void FindIkks()
    {
        if(grabIkks && !ON_COOLDOWN)
        {
            if(!hasTarget)
            {
                Agent closest = God.ClosestIkk(head.AGENT, length * 1.5f, God.Seeable);
                if(closest != null)
                {
                    hasTarget = true;
                    target = closest;
                    anim.Load("moving",true, true);
                }
                else
                {
                    anim.Load("idle", true, true);
                }
            }
            else
            {
                if((target.POS - STARTPOS).magnitude > length * 2 )
                {
                    DropTarget();
                }
            }
        }
        else
        {
            // During the cooldown or with grabIkks off, the hand idles unless it is still holding.
            if(!holdingTarget)
            {
                anim.Load("idle",true, true);
            }
        }
    }

    /// <summary>
    /// Does nothing without a target. The hitbox and collision type are restored only when grabIkks
    /// is set, but the state is cleared and the 0.5 s cooldown starts in every case.
    /// </summary>
    private void DropTarget()
    {
        if(hasTarget)
        {
            if(grabIkks)
            {
                target.SetHitboxEnabled(true);
                target.RESOLVER.ResetCollisionType();
                bendDirection = 1;
            }
            
            hasTarget = false;
            holdingTarget = false;
            target = null;
            cooldown = 0.5f;
        }
    }
}
