/*
 * A flower that sways by itself and reacts to being pushed. Pushable raises onPush, which Flower
 * subscribes to in Start; each touch plays a sound and may drop one ammo pickup. The spawnedAmmo
 * flag and a three-second resettimer then block further drops and keep the centre dimmed until the
 * timer runs out.
 */
using UnityEngine;

public class Flower : MonoBehaviour 
{
    #region STANDARD

    public Vector2 POS
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
    }

    #endregion
    
    public SpriteRenderer center;
    Color startcolor;
    Agent agent;
    Pushable pushable;
    DoubleSine dsine;
    bool spawnedAmmo;
    private float resettimer;
    private float touchSfxTimer;

    void Start ()
    {
        agent = GetComponent<Agent>();
        pushable = GetComponent<Pushable>();
        dsine = new DoubleSine();
        startcolor = center.color;

        pushable.onPush += OnPush;
    }

    void FixedUpdate()
    {
        // Resolver physics only runs while the agent is airborne, so a grounded flower stops
        // simulating.
        if(!agent.RESOLVER.GROUNDED)
        {
            agent.RESOLVER.Physics();
        }
    }

	void Update ()
	{
        if(touchSfxTimer >= 0)
        {
            touchSfxTimer -= Time.deltaTime;
        }

		if(spawnedAmmo)
        {
            center.color = Color.Lerp(ColorScheme.BULLET, ColorScheme.SHADOW, 0.5f);

            resettimer -= Time.deltaTime;
            if(resettimer <= 0)
            {
                spawnedAmmo = false;
            }
        }
        else
        {
            center.color = ColorScheme.BULLET;

            dsine.Update(Time.deltaTime);
            // Idle sway adds the sine direction to the pushable's spring velocity. It is scaled by
            // 5 and by a factor that ranges from 0.25 to 1.75 as sin(sine1) goes from -1 to 1.
            pushable.VEL += dsine.Dir(0) * Time.deltaTime * 5 * (1 + Mathf.Sin(dsine.sine1)*0.75f);
        }
        
    }

	private void OnPush(Agent subject)
	{
        SFXBrain.Play("sfx/flowerTouch", this);
		// A drop needs all of these: no drop still counting down, a subject without ammoDropMod,
		// and a gun that isn't full. The touch sound above plays in every case.
		if(!spawnedAmmo && !subject.IKK.ammoDropMod && subject.IKK.GUN != null && !subject.IKK.GUN.AMMO_FULL)
		{
			// Ammo is launched from the centre sprite along the flower's facing angle, at unit
			// speed.
			Spawner.Ammo(center.transform.position, Uhh.VectorFromAngle(ROT) * 1);
			spawnedAmmo = true;
			resettimer = 3;
		}
	}
}
