/*
 * Drives a rolling enemy that clings to surfaces: Start aims its gravity at the closest solid
 * normal, and later it is turned toward walls it touches. FixedUpdate steps physics and swaps
 * gravity behind a 0.25 s cooldown. It also picks the hurt, scared or idle animation, rolling the
 * body by its speed along the surface. Update plays a direction-change sound and starts or stops a
 * looping roll sound as the patrol walking state flips. Hurt also hops the roller when it is
 * grounded.
 */
using UnityEngine;

public class Roller : MonoBehaviour
{
    Agent agent;
    Enemy enemy;
    Patrolling patrolling;
    float switchCooldown;
    int ldmem;
    bool walkingMem;
    SFXCell sfx_roll;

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
	private void Start()
	{
        agent = GetComponent<Agent>();
        enemy = GetComponent<Enemy>();
        patrolling = GetComponent<Patrolling>();
        agent.ANIM.AddAnim(6,1,"scared");
        agent.ANIM.AddAnim(7,1,"hurt");
        agent.RESOLVER.gravity = agent.FindClosestSolidNormal();
        switchCooldown = 0.25f;
        agent.onHurt += OnHurt;
        agent.onDeath+=OnDeath;

        ldmem = agent.RESOLVER.LOOKDIR;
    }

    void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/guts/roller/rollerDie",this);

        // The roll loop is stopped and cleared here so the death does not leave it playing.
        if(sfx_roll!=null)
        {
            sfx_roll.Stop();
            sfx_roll = null;
        }
    }
    void OnHurt(Agent caller)
    {
        if(agent.RESOLVER.GROUNDED)
        {
            agent.RESOLVER.Jump(15);
        }

        SFXBrain.Play("sfx/Friendemies/guts/roller/rollerHurt",this);
    }
		
    private void Update()
    {

        if (ldmem != agent.RESOLVER.LOOKDIR && !agent.STUNNED)
            SFXBrain.Play("sfx/Friendemies/guts/roller/rollerChangeDirection", this);

        ldmem = agent.RESOLVER.LOOKDIR;


        bool walking = patrolling.ISWALKING && !agent.STUNNED;

        // Acting only on a change keeps at most one roll loop: it starts when walking begins and
        // is stopped and cleared when walking ends.
        if(walkingMem!=walking)
        {
            walkingMem=walking;
            if(walkingMem==true)
            {
                if (sfx_roll == null)
                    sfx_roll = SFXBrain.Play("sfx/Friendemies/guts/roller/rollerRoll", this);
            }
            else
            {
                if(sfx_roll != null)
                {
                    sfx_roll.Stop();
                    sfx_roll=null;
                }
            }
        }
    }
    private void FixedUpdate()
    {
        agent.RESOLVER.Physics();
        if (agent.STUNNED == false)
        {
            if (switchCooldown >= 0)
            {
                switchCooldown -= Time.deltaTime;
            }
            else
            {
                // Touching a wall makes its inward normal the new gravity after a small hop, so
                // the roller goes onto the wall. Leaving the ground resets gravity to down. Either
                // switch restarts the cooldown.
                if (agent.RESOLVER.WALLED && agent.RESOLVER.WALLNORMAL.magnitude > 0.1f)
                {
                    agent.RESOLVER.Jump(1);
                    agent.RESOLVER.gravity = -agent.RESOLVER.WALLNORMAL;
                    switchCooldown = 0.25f;
                }
                else if (agent.RESOLVER.GROUNDED == false || agent.STUNNED == true)
                {
                    agent.RESOLVER.gravity = Vector2.down;
                    switchCooldown = 0.25f;
                }
            }
        }


        if (agent.STUNNED == true)
        {
            agent.RESOLVER.gravity = Vector2.down;
            agent.ANIM.Load("hurt",true,true);
            agent.Spin(77);
        }
        else if (agent.RESOLVER.CANJUMP == false)
        {
            agent.ANIM.Load("scared",true,true);
            agent.Spin(77);
        }
        else
        {
            agent.ANIM.Load("idle",true,true);
            // Rotation follows velocity projected on the surface tangent. For example, 2 units/s
            // for 0.5 s turns the body 55 degrees, with the sign set by look direction.
            float tspeed = Uhh.Project(agent.RESOLVER.VEL, Uhh.Perp(agent.RESOLVER.gravity)).magnitude;
            ROT += tspeed * agent.RESOLVER.LOOKDIR * Time.deltaTime * -55;
        }

        agent.ANIM.lookdir = agent.RESOLVER.LOOKDIR;
    }

}
