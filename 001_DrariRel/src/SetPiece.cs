/*
 * Breakable prop that settles on the ground, is knocked airborne when an Ikk bumps it, and breaks
 * after landing. Update glues it after 0.25 s grounded by disabling the resolver. Once ikkdelay
 * runs out, it looks for a nearby Ikk that is moving or airborne. After a hit, it counts down
 * breakTimer on landing, then sprays particles, maybe drops ammo, fires onBreak and destroys
 * itself. Jump re-enables the resolver and launches the prop; wall hits go through Jump too.
 */
using UnityEngine;

public class SetPiece : MonoBehaviour
{

    Agent agent;
    ColorBrain colorBrain;
    float ikkdelay;
    bool grounded;
    int bounces;
    bool gluedToGround;
    float baseHeight;
    /// <summary>
    /// Cleared when the bumping Ikk has ammoDropMod set, so the break drops no ammo.
    /// </summary>
    bool dropAmmo = true;
    bool rotatedCorrectly;
    bool wasHit;
    float breakTimer;
    DoubleSine dsine;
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
    public Agent.Interaction onBumped;
    public Agent.Happening onBreak;
	private void Start()
	{
        agent = GetComponent<Agent>();
        colorBrain = GetComponent<ColorBrain>();
        agent.RESOLVER.onWallEnter += OnHitWall;
        ikkdelay = 0.5f;
        baseHeight = agent.RESOLVER.HEIGHT;
        grounded = true;
        dsine= new DoubleSine();
    }
    float groundedTime;
    private void Update()
    {
        if(gluedToGround==false && agent.RESOLVER.GROUNDED)
        {
            groundedTime+=Time.deltaTime;
            if(groundedTime>0.25f)
            {
                agent.RESOLVER.DISABLED=true;
                gluedToGround = true;
                ROT = Uhh.AngleFromVector(agent.RESOLVER.GROUNDNORMAL);
            }
        }
        if(agent.OFFSCREEN)
        {
            if(wasHit==true)
            {
                // A hit prop that goes off screen is destroyed without breaking, so onBreak is not
                // fired and no ammo drops.
                Destroy(gameObject);
            }
            return;
        }
		if (ikkdelay < 0)
		{
            Agent closestIkk = God.ClosestIkk(agent,0.5f + baseHeight);
            if(closestIkk!=null && gluedToGround && (closestIkk.RESOLVER.IS_MOVING || closestIkk.RESOLVER.GROUNDED==false))
            {
                Vector2 hitNormal = POS - closestIkk.POS;
                wasHit = true;
                if (colorBrain != null)
                    colorBrain.lightness = 0.75f;
                Jump(hitNormal.normalized, 10);
                if (onBumped != null)
                    onBumped(closestIkk);
                if (closestIkk.IKK.ammoDropMod)
                    dropAmmo = false;
            }
        }
        else
        {
            ikkdelay -= Time.deltaTime;
        }

        if(agent.RESOLVER.GROUNDED==false)
        {
            agent.Spin(35);
        }
        else
        {
            // Jump clears grounded, so the first landed frame only squashes the sprite. Later
            // grounded frames wobble it and run the break countdown if it was hit.
            if (grounded)
            {
                dsine.Update(Time.deltaTime);
                agent.ANIM.offset = dsine.Dir() * 0.01f;
                
                if(wasHit)
                {
                    breakTimer-=Time.deltaTime;
                    if(breakTimer<0)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            // i runs 0 to 2, so dir is -1, 0, 1, fanning three bursts at -55, 0
                            // and 55 degrees from the ground normal plus up to 25 degrees of
                            // jitter.
                            float dir = i-1;
                            Vector2 velfinal = Uhh.RotatedVector(agent.RESOLVER.GROUNDNORMAL, dir * 55 + Random.Range(-1f,1f) * 25);
                            ParticleBrain.Blood(POS + velfinal.normalized * 0.5f, velfinal*Random.Range(10f,20f),agent.ANIM.COLOR);
                        }
                        SFXBrain.Play("sfx/itemHit",this);
                        if(dropAmmo==true)
                        {
                            Spawner.Ammo(POS, agent.RESOLVER.GROUNDNORMAL * 10 + Uhh.RandomVector(1) * 5);
                        }

                        onBreak?.Invoke();

                        Destroy(gameObject);
                        return;
                    }
                }
            }
            else
            {
                grounded = true;
                agent.ANIM.SCALE = new Vector2(1.1f, 0.9f);
            }
        }
    }



    void OnHitWall(Resolver.ColInfo info)
    {
        Jump(info.normal,3);
    }

    void FixedUpdate()
    {
        agent.RESOLVER.Physics();
    }

    private void Jump(Vector2 dir, float force)
    {
        // Props not yet glued ignore bumps and wall hits alike.
        if (gluedToGround == false) return;
        if(agent.RESOLVER.GROUNDED)
        {
            bounces = Random.Range(1,3);
        }
        SFXBrain.Play("sfx/itemBounce",this);

        float jmin = force;
        float jmax = force*2;
        dir+=Uhh.RandomVector(0.25f);
        // The vertical jump only fires when upward speed is below 1. A random push along the
        // jittered direction is then added; for force 10 that is 10 to 20, times 0.5 to 1.
        if (agent.RESOLVER.VEL.y < 1f)
        {
            agent.RESOLVER.Jump(Random.Range(jmin,jmax));
        }
        agent.RESOLVER.VEL += dir * Random.Range(jmin,jmax)*Random.Range(0.5f,1);
        ikkdelay = 0.25f;
        agent.ANIM.SCALE = new Vector2(0.9f,1.1f);
        grounded = false;
        // breakTimer is set to 0.5 s, the wait after the next landing before a hit prop breaks.
        agent.RESOLVER.HEIGHT = 0.1f;
        breakTimer = 0.5f;

        agent.RESOLVER.DISABLED = false;
    }

}
