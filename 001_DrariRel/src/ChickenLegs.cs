/*
 * Drives a long-legged walking enemy. While it is not stunned, each frame it bobs the body, tilts
 * it to match the ground and keeps its hover height. It also lifts its NoodleLegs one at a time in
 * turn, and each leg calls Squish when it plants. When offscreen it marks itself stunned and skips
 * the rest of the frame. While stunned onscreen it uses a 1x1 ball-like collision, plays "hurt"
 * and spins in the air. The robot's SMOKING flag switches to panic mode: faster steps, a bigger
 * bob, exclamation particles and a higher walker speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChickenLegs : MonoBehaviour
{
    public Anim anim;
    /// <summary>
    /// Walker speed while SMOKING; walkspeed is the calm speed, and Exclam adds a sine wobble of up
    /// to 0.5 either way to both.
    /// </summary>
    float panicRunSpeed = 7;
    float walkspeed = 4;
    Agent agent;
    Enemy enemy;
    RobotBase robot;
    ResolverWalker walker;
    DoubleSine dsine;
    float exclamTimer;
    float stepTimer;
    /// <summary>
    /// Only ever grows; the leg used is legIndex % legs.Count, so with 3 legs the values 1, 2, 3, 4
    /// pick legs 1, 2, 0, 1.
    /// </summary>
    int legIndex;
    /// <summary>
    /// Target resolver HEIGHT: on the ground a lower height triggers a jump, and in the air HEIGHT
    /// is raised back up to this value.
    /// </summary>
    float baseheight = 3;

    public Vector2 POS
    {
        set { transform.position = value; }
        get { return transform.position; }
    }
    public float ROT
    {
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
        get { return transform.rotation.eulerAngles.z; }
    }

    List<NoodleLeg> legs = new List<NoodleLeg>();

    void Start()
    {
        dsine = new DoubleSine();

        agent = GetComponent<Agent>();
        enemy = GetComponent<Enemy>();
        robot = GetComponent<RobotBase>();
        walker = GetComponent<ResolverWalker>();

        agent.RESOLVER.SetColType(Resolver.CollisionType.longlegged);

        agent.ANIM = anim;
        anim.AddAnim(6, 3, "hurt");

        // The order of this list is the stepping order in UpdateLegs, which needs at least one leg
        // for its modulo.
        foreach (var leg in GetComponentsInChildren<NoodleLeg>())
        {
            leg.onStep += Squish;
            leg.NOODLE.SetColor(agent.ANIM.COLOR);

            legs.Add(leg);
        }

        agent.onDeath += OnDeath;
        agent.onHurt += OnHurt;
    }

    void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/chickenLegs/hurt", this);

        // OnHurt also fires on the killing blow, so the DEAD check makes only that hit count a
        // kill, credited to the caller when it is an IKK.
        if (this.agent.DEAD)
        {
            print("this works !!, good !");
            if (caller.IsIKK)
            {
                caller.IKK.STATS.AddTo(IkkStats.chickenLegs, 1);
                int legKilled = GameStats.Val(IkkStats.chickenLegs);

                // A count of 100 unlocks the achievement. Otherwise progress is count/100, so
                // 37 kills reports 0.37.
                if (legKilled >= 100)
                {
                    Achievements.Unlock("hundredChickenLegs");
                }
                else if (legKilled > 0)
                {
                    Achievements.SetProgress("hundredChickenLegs", legKilled / 100f);
                }
            }
        }
    }

    void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/chickenLegs/death", this);
    }

    void Update()
    {
        // STUNNED is set here but no stun branch runs, so an offscreen body keeps its current
        // animation and collision type.
        if (agent.OFFSCREEN)
        {
            agent.STUNNED = true;
            return;
        }

        if (!agent.STUNNED)
        {
            BobAndShake();
            if (agent.RESOLVER.GROUNDED)
            {
                // Eases 20% per frame toward the ground normal's angle.
                ROT = Mathf.LerpAngle(ROT, Uhh.AngleFromVector(agent.RESOLVER.GROUNDNORMAL), 0.2f);

                // A jump of 15 is issued whenever the grounded height is below 3, which keeps the
                // body hopping on its legs.
                if (agent.RESOLVER.HEIGHT < this.baseheight)
                {
                    agent.RESOLVER.Jump(15f);
                }
            }
            else
            {
                ROT = Mathf.LerpAngle(ROT, 0, 0.1f);

                // Height climbs at 10 per second and is clamped to 3, so from 2.5 it is back at 3
                // after 0.05 s.
                agent.RESOLVER.HEIGHT += Time.deltaTime*10;
                
                if(agent.RESOLVER.HEIGHT > baseheight)
                {
                    agent.RESOLVER.HEIGHT = baseheight;
                }
            }

            // Runs every non-stunned frame, which undoes the ballLike type and 1x1 size set in the
            // stunned branch.
            agent.RESOLVER.ResetCollisionType();

            this.UpdateLegs();
        }
        else if (agent.STUNNED){
            agent.RESOLVER.COLTYPE = Resolver.CollisionType.ballLike;
            agent.RESOLVER.size = new Vector2(1f, 1f);
        }



        if (agent.STUNNED)
        {
            anim.Load("hurt", true);
            if (!agent.RESOLVER.GROUNDED)
            {
                agent.Spin(77f);
            }
        }
        else
        {
            anim.Load("idle", true);
        }

        anim.lookdir = agent.RESOLVER.LOOKDIR;

        Exclam();
    }

    void BobAndShake()
    {
        // extraSine is 1 when calm and 4 when smoking. That gives a phase speed of 10 or 16 per
        // second, a bob size of 0.15 or 0.45, and a tilt wobble of 5 or 11 degrees.
        float extraSine = !robot.SMOKING ? 1 : 4;
        dsine.Update(Time.deltaTime * (8 + extraSine * 2));
        
        anim.transform.localPosition = Vector3.Lerp(anim.transform.localPosition, 
            dsine.Dir(0f) * (0.05f + extraSine * 0.1f), 0.1f);
        anim.TARROT = Uhh.VectorFromAngle(ROT + 
            Mathf.Sin(dsine.sine1 * 0.414f) * (3 + extraSine * 2));
    }

    void Exclam()
    {
        // Wobble in the range ±0.5, so the walker runs at 3.5–4.5 when calm and 6.5–7.5 when
        // panicking.
        float speedChanger = Mathf.Sin(dsine.sine1) * 0.5f;

        if (robot.SMOKING)
        {
            exclamTimer -= Time.deltaTime;

            if (exclamTimer < 0)
            {
                ParticleBrain.Exclam(POS + anim.ROT * 2, anim.COLOR);
                // Panic exclamations and sounds repeat at random intervals of 0.3–0.6 s while
                // SMOKING.
                exclamTimer = Random.Range(0.3f, 0.6f);

                SFXBrain.Play("sfx/Friendemies/chickenLegs/panic", this);
            }

            walker.movespeed = panicRunSpeed + speedChanger;
        }
        else
        {
            walker.movespeed = walkspeed + speedChanger;
        }
    }

    void FixedUpdate()
    {
        agent.RESOLVER.Physics();
    }

    void UpdateLegs()
    {
        stepTimer -= Time.deltaTime;

        // Lifts one leg per tick: every 0.2–0.3 s when calm, or 0.1–0.15 s when smoking. Smoking
        // also sets that leg's reach to 5, which scales its velocity lookahead.
        if (stepTimer < 0)
        {
            this.legIndex++;

            if (robot.SMOKING)
            {
                stepTimer = Random.Range(0.1f, 0.15f);
                legs[legIndex % legs.Count].reach = 5;
            }
            else
            {
                stepTimer = Random.Range(0.2f, 0.3f);
            }

            legs[legIndex % legs.Count].PullUp();
            // The leg's bend follows the facing direction.
            legs[legIndex % legs.Count].NOODLE.legbend = anim.lookdir * 0.5f;
        }
    }

    /// <summary>
    /// Called from each leg's onStep. It drops the sprite by 0.05–0.2, and BobAndShake then eases
    /// it back.
    /// </summary>
    void Squish() {
        anim.transform.localPosition += Vector3.down * Random.Range(0.05f, 0.2f);
        SFXBrain.Play("sfx/Friendemies/chickenLegs/step", this);
    
    }
}
