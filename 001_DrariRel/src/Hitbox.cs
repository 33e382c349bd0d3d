/*
 * Acts as a hit surface that forwards pushes, damage, bops and bleeding to one or more Agents,
 * defaulting to the Agent found in its parents. Each frame it does one of three things: follows an
 * anchor Anim, mirroring its start offset by the anchor's facing and rotating with it; mirrors to
 * the first agent's facing; or copies the first agent's rotation. Physical hitboxes absorb pushes
 * by moving themselves or their anchor instead of the agents.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hitbox : MonoBehaviour {
    public delegate void HitboxEvent(Agent subject, Vector2 dir);

    public HitboxEvent onHit;

    public bool harmless;
    public bool boppable = true;
    public bool hurtsFromTouch;
    public bool spiky;
    public bool shootable = true;
    public bool explodable = true;
    public bool reflective;
    public bool physical;
    public bool bleed = true;
    [Range(0, 1)]
    public float forceMitigation = 0;
    public bool notChilded;

    public List<Agent> agents = new List<Agent>();
    public Anim anchor;

    private List<Collider2D> cols = new List<Collider2D>();
    private Vector2 baseoffset;
    private float baserot;

    #region ShortcutProperties
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }
    /// <summary>
    /// Only the first agent drives facing and rotation in Update.
    /// </summary>
    public Agent AGENT { get { return agents[0]; } }
    #endregion

    void Awake() {
        if (agents.Count == 0) {
            agents.Add(GetComponentInParent<Agent>());
        }

        foreach (var c in GetComponents<Collider2D>()) {
            cols.Add(c);
        }

        baseoffset = transform.localPosition;
        // The rest angle comes from the hitbox's own local rotation when notChilded, and otherwise
        // from its parent's.
        if (notChilded) {
            baserot = transform.localRotation.eulerAngles.z;
        } else {
            baserot = transform.parent.localRotation.eulerAngles.z;
        }
    }

    void Update() {
        if (anchor != null) {
            // The start offset's x is flipped by lookdir before rotating by the anchor's angle;
            // offset (1, 0.5) with lookdir -1 becomes (-1, 0.5) and is then rotated.
            var rotpos = Uhh.RotatedVector(new Vector2(baseoffset.x * anchor.lookdir, baseoffset.y), Uhh.AngleFromVector(anchor.ROT));
            transform.localPosition = rotpos;
            ROT = baserot + Uhh.AngleFromVector(anchor.ROT);
            transform.localScale = new Vector3(anchor.lookdir, 1, 1);
        } else if (AGENT.ANIM != null) {
            transform.localScale = new Vector3(AGENT.ANIM.lookdir, 1, 1);
        } else {
            ROT = AGENT.ROT;
        }
    }

    /// <summary>
    /// Starts from the pivot, then takes any collider's closest point to p that is nearer to p.
    /// </summary>
    public Vector2 ClosestPos(Vector2 p) {
        // The pivot counts as a candidate, so when no collider point is nearer, the pivot is
        // returned.
        Vector2 res = POS;
        float mag = (res - p).magnitude;

        for (var i = 0; i < cols.Count; i++) {
            Vector2 c = cols[i].ClosestPoint(p);
            var m = (p - c).magnitude;
            if (m < mag) {
                mag = m;
                res = c;
            }
        }
        return res;
    }

    public void Push(Vector2 pos, Vector2 dir) {
        // A forceMitigation of 0.25 leaves 75% of the force, and 1 cancels it.
        var realdir = dir * (1 - forceMitigation);

        if (physical) {
            if (anchor != null) {
                Vector2 ancpos = anchor.transform.position;
                ancpos += realdir * 0.1f; //idk, is this necessary?
                anchor.transform.position = ancpos;
            } else {
                // Physical hitboxes move by a tenth of the mitigated force.
                POS += realdir * 0.1f;
            }
        } else {
            foreach (var a in agents) {
                a.Push(pos, realdir, forceMitigation);
            }
        }
    }

    public void Hurt(Agent caller, float dmg = 1) {
        foreach (var a in agents) {
            a.Hurt(caller, dmg);
        }
    }

    public void Bop(Agent caller) {
        foreach (var a in agents) {
            a.onBopped?.Invoke(caller);
        }
    }

    public void Bleed(float dmg, Vector2 pos, Vector2 dir) {
        if (bleed) {
            foreach (var a in agents) {
                // Damage is floored before bleeding, so 2.7 bleeds as 2.
                a.Bleed(Mathf.FloorToInt(dmg), pos, dir);
            }
        }
    }
}
