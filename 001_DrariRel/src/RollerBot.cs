/*
 * Drives a rolling robot enemy that patrols until it spots a controllable, unstunned player in
 * sight within 10 units. It then rolls toward that player and hops when the player is above it,
 * and each quick follow-up hop is stronger. Physics advances in FixedUpdate, while steering, spin,
 * sound and animation run in Update; being stunned stops the chase and plays the hurt animation.
 */
using UnityEngine;

public class RollerBot : MonoBehaviour
{
    private float jumpforce = 7.5f;
    private Agent agent;
    private Patrolling patrolling;
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0,0,value);
    }
    private void Start() {
        agent = GetComponent<Agent>();
        patrolling = GetComponent<Patrolling>();
        agent.ANIM.AddAnim(6,6,"moving");
        agent.ANIM.AddAnim(12,3,"hurt");

        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
    }



    private void OnHurt(Agent subject) {
        SFXBrain.Play("sfx/Friendemies/rollerBot/rollerHurt",this);
    }
    private void OnDeath() {
        SFXBrain.Play("sfx/Friendemies/rollerBot/rollerDeath",this);
        if (roll_sfx != null) {
            roll_sfx.Stop();
            roll_sfx = null;
        }
    }


    private void FixedUpdate() {
        agent.RESOLVER.Physics();
    }

    Agent target;
    int jumps;
    float timeSinceJumped;
    SFXCell roll_sfx;
    void Update()
    {
        // The rolling loop starts at volume zero and is then scaled by player proximity; it is
        // stopped while offscreen or stunned, so it starts again from silence.
        if (agent.OFFSCREEN || agent.STUNNED) {
            if (roll_sfx != null) {
                roll_sfx.Stop();
                roll_sfx = null;
            }
        } else {
            if (roll_sfx == null) {
                roll_sfx = SFXBrain.Play("sfx/Friendemies/rollerBot/rollerRoll",this);
                if (roll_sfx != null) {
                    roll_sfx.clip.setVolume(0);
                }
            } else {
                roll_sfx.UpdateVolumeWithPlayerProximity(agent);
            }
        }        

        // On the ground, spin follows speed along the surface (velocity projected perpendicular to
        // gravity) at 55° per unit of speed per second, signed by facing direction; in the air it
        // spins at a fixed rate.
        if (agent.RESOLVER.GROUNDED) {
            float velproj = Uhh.Project(agent.RESOLVER.VEL, Uhh.Perp(agent.RESOLVER.gravity)).magnitude;
            ROT += (velproj*agent.RESOLVER.LOOKDIR)*Time.deltaTime*-55;
        } else {
            agent.Spin(77);
        }

        agent.ANIM.lookdir = agent.RESOLVER.LOOKDIR;
        if (agent.STUNNED) {
            patrolling.SetDisabled();
            agent.ANIM.Load("hurt",true);
            return;
        }
        // timeSinceJumped only grows while grounded, and after more than 0.5 s the jump streak
        // resets.
        if (timeSinceJumped > 0.5f) {
            jumps = 0;
        } else if (agent.RESOLVER.GROUNDED) {
            timeSinceJumped += Time.deltaTime;
        }

        // A target is looked up only while none is held, so the exclamation and aggro sound play
        // once, when it is acquired.
        if (target == null) {
            target = God.ClosestIkk(agent ,10, God.Controllable, God.NotStunned, God.InSight);
            if (target != null) {
                ParticleBrain.Exclam(POS, agent.ANIM.COLOR);
                SFXBrain.Play("sfx/Friendemies/rollerBot/rollerAggro",this);
            }
        }

        if (target != null && !target.STUNNED && timeSinceJumped > 0.25f) {
            patrolling.SetDisabled();

            Vector2 dir = target.POS - POS;
            // Jumps when the dot of the unit direction with -gravity exceeds 0.5, i.e. the target
            // is mostly above. Force is 7.5 + 4 per streak jump + 0 to 9 (int range), with the
            // streak capped at 4; e.g. the third quick jump uses 7.5 + 8 + r, and the maximum is
            // 32.5.
            if ((Vector2.Dot(dir.normalized, -agent.RESOLVER.gravity)) > 0.5f && agent.RESOLVER.GROUNDED) {
                agent.RESOLVER.Jump(jumpforce + jumps*4 + Random.Range(0,10));
                timeSinceJumped = 0;
                jumps++;
                if (jumps > 3) {
                    jumps = 4;
                }

                SFXBrain.Play("sfx/Friendemies/rollerBot/rollerChangeDirection",this);

            } else {
                agent.RESOLVER.Move(dir.normalized);
            }
        } else {
            patrolling.SetEnabled();
        }

        if (agent.RESOLVER.IS_MOVING) {
            agent.ANIM.Load("moving", true);
        } else {
            agent.ANIM.Load("idle", true);
        }
    }
}
