/*
 * Controls a swaying hand that grabs a following key ghost when the ghost or its player comes
 * within 7 units, then grips it once it reaches holdPosition. Awake registers the grip and
 * smashing animations and turns the animation offset to match gravity. Update sways the hand about
 * its rest angle. While on screen it grasps for ghosts; off screen it lets a held ghost go unless
 * LockEye was called. HOLDING_GHOST is true once a ghost is targeted, and GRIPPING_GHOST once it
 * has reached the hold point.
 */
using UnityEngine;

public class KeyHand : MonoBehaviour
{
    Agent agent;
    DoubleSine dsine;
    public Transform holdPosition;
    public Transform crushPosition;
    /// <summary>
    /// Set by LockEye and never cleared here; while it is true, going off screen keeps the ghost.
    /// </summary>
    bool eyeLocked;
    bool gripping;
    KeyGhost targetGhost;
    public Vector2 POS
    {
        get { return this.transform.position; }
        set { this.transform.position = value; }
    }
    public float ROT
    {
        get { return this.transform.rotation.eulerAngles.z; }
        set { this.transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    public Vector2 LOCPOS
    {
        get { return this.transform.localPosition; }
        set { this.transform.localPosition = value; }
    }
    public float LOCROT
    {
        get { return this.transform.localRotation.eulerAngles.z; }
        set { this.transform.localRotation = Quaternion.Euler(0, 0, value); }
    }
    public Agent AGENT
    {
        get { return agent; }
    }
    public bool GRIPPING_GHOST
    {
        get { return HOLDING_GHOST && gripping; }
    }
    public bool HOLDING_GHOST
    {
        get { return targetGhost != null; }
    }

    public float sway = 10;

    void Awake()
    {
        agent=GetComponent<Agent>();
        agent.ANIM.AddAnim(3, 1, "grip");
        agent.ANIM.AddAnim(4, 1, "smashing");
        dsine = new DoubleSine();
        // The rest orientation is opposite to gravity, so the offset turns by the gravity angle
        // plus 180 degrees, the same rest angle Update uses.
        agent.ANIM.offset = Uhh.RotatedVector(agent.ANIM.offset, Uhh.AngleFromVector(agent.RESOLVER.gravity) + 180);
    }

    void FixedUpdate()
    {
        agent.RESOLVER.Physics();
    }
    void Update()
    {
        dsine.Update(Time.deltaTime * 0.5f);
        float restAngle = Uhh.AngleFromVector(agent.RESOLVER.gravity) + 180;
        // Sine output stays within -1 to 1, so with sway 10 the hand swings at most 10 degrees
        // either side of rest.
        ROT = restAngle + Mathf.Sin(dsine.sine1 * 3) * sway;
        if (agent.OFFSCREEN)
        {
            if (targetGhost != null && eyeLocked == false) 
            {
                targetGhost.ReleaseHolding();
                targetGhost = null;
                gripping = false;
                agent.ANIM.Load("idle", true, true);
            }
        }
        else
            GraspForGhosts();
    }
    public void LockEye()
    {
        eyeLocked = true;
    }
    /// <summary>
    /// Targets the first following, unheld ghost in God.KEY_GHOSTS whose own position, or its
    /// player's, is within 7 units; with no match the idle animation loads. Once the ghost is
    /// within 1 unit of holdPosition it is shrunk and gripped. Particles and camera shake happen
    /// only on the first grip frame.
    /// </summary>
    void GraspForGhosts()
    {
        if (targetGhost == null)
        {
            foreach (KeyGhost ghost in God.KEY_GHOSTS)
            {
                float detectRange = 7;
                if (ghost.IS_FOLLOWING && ghost.BEING_HELD == false)
                {
                    Vector2 disp = ghost.POS - this.POS;
                    if (disp.magnitude < detectRange)
                    {
                        ghost.GetHeld(holdPosition);
                        targetGhost = ghost;

                        SFXBrain.Play("sfx/Friendemies/keyGhosts/react", this);
                        return;
                    }
                    else
                    {
                        disp = ghost.player.POS - this.POS;
                        if (disp.magnitude < detectRange)
                        {
                            ghost.GetHeld(holdPosition);
                            targetGhost = ghost;

                            SFXBrain.Play("sfx/Friendemies/keyGhosts/react", this);
                            return;
                        }
                    }
                }
            }
            agent.ANIM.Load("idle", true, true);
        }
        if (targetGhost != null)
        {
            Vector2 holdPos = holdPosition.position;
            Vector2 disp = holdPos - targetGhost.POS;
            if (disp.magnitude < 1f)
            {
                targetGhost.sizemod = 0.5f;
                agent.ANIM.Load("grip", true, true);
                if (gripping == false)
                {
                    Vector2 norm = agent.ANIM.ROT;
                    ParticleBrain.Bloop(holdPos,norm.normalized,targetGhost.agent.ANIM.COLOR);
                    CameraBrain.Shake(0.5f);
                }
                gripping = true;
            }
        }
    }
}
