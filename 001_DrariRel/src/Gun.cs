/// <summary>
/// Acts as a weapon component that, while held, counts down a shot cooldown, fires through the
/// sibling BulletShooter when the owner holds shoot and nothing blocks it, and spends one ammo per
/// shot. Start caches the Agent, IkkGear and BulletShooter on the same object, records the starting
/// ammo as the base maximum, and hooks the gear's pickup and drop events and the resolver's
/// grounded event before calling Init. Subclasses extend it through Init, UpdateWhenOwned, Fire,
/// ShootPos, MuzzleFlash and Recoil. Ammo is refilled through Reload, which caps it at AMMOMAX,
/// scaled by the owner's ammoMod.
/// </summary>
public class Gun : UnityEngine.MonoBehaviour
{
	public enum GunType
	{
		rifle,
		shotgun,
		slugger,
		grenadelauncher,
		flamethrower,
		lasergun,
		bubblegun,
		watergun,
		baseballbat
	}

	public bool slowShootAiming;

	public GunType gunType;

	protected Agent agent;

	protected IkkGear gear;

	protected BulletShooter shooter;

	protected float cdtimer;

	private int ammomax;

	private bool hasHadOwner;

	public UnityEngine.Vector2 POS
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

	public float ROT
	{
		get
		{
			return transform.rotation.eulerAngles.z;
		}
		set
		{
			transform.rotation = UnityEngine.Quaternion.Euler(0f, 0f, value);
		}
	}

	public int LOOKDIR
	{
		get
		{
			return agent.RESOLVER.LOOKDIR;
		}
	}

	public Agent AGENT => agent;

	public bool automatic = true;

	public bool OUTOFAMMO => ammo <= 0;

	public int AMMOMAX
	{
		get
		{
			if (gear.HAS_OWNER)
			{
				// For example, ammomax 10 with ammoMod 1.5 gives 15.
				return UnityEngine.Mathf.RoundToInt(gear.owner.ammoMod * ammomax);
			}
			return ammomax;
		}
	}

	public UnityEngine.Vector2 AIM => gear.AIM;

	public float cooldown = 0.125f;

	public float reloadTime = 0.75f;

	public float regenSpeed = 1f;

	public bool AMMO_FULL => ammo >= AMMOMAX;

	public int AMMO
	{
		get
		{
			return ammo;
		}
		set
		{
			ammo = value;
		}
	}

	/// <summary>
	/// True only when ammo was raised past the cap some other way, such as the uncapped AMMO
	/// setter, since Reload clamps to AMMOMAX.
	/// </summary>
	public bool OVERLOADED => ammo > AMMOMAX;

	public float recoilForce = 1f;

	public float screenshakeMod = 1f;

	public int ammo = 10;

	public BulletShooter SHOOTER => shooter;

	protected bool ONCOOLDOWN
	{
		get
		{
			return cdtimer > 0f;
		}
		set
		{
			// Setting true restarts the timer at the full length rather than adding to it; setting
			// false puts it at -1 so the check above reads false.
			cdtimer = ((!value) ? (-1f) : COOLDOWNLENGTH);
		}
	}

	private float COOLDOWNLENGTH
	{
		get
		{
			if (ammo <= 0)
			{
				// An empty gun waits four times as long: 0.125 becomes 0.5.
				return cooldown * 4f;
			}
			return cooldown;
		}
	}

	public IkkGear GEAR => gear;

	private void Start()
	{
		agent = GetComponent<Agent>();
		gear = GetComponent<IkkGear>();
		shooter = GetComponent<BulletShooter>();
		// The inspector value of ammo at Start becomes the unscaled maximum, so changing ammo
		// before this line changes the cap.
		ammomax = ammo;
		gear.onPickup = (Agent.Happening)System.Delegate.Combine(gear.onPickup, new Agent.Happening(OnPickup));
		gear.onDrop = (Agent.Happening)System.Delegate.Combine(gear.onDrop, new Agent.Happening(OnDrop));
		gear.AGENT.RESOLVER.onGrounded = (Agent.Happening)System.Delegate.Combine(gear.AGENT.RESOLVER.onGrounded, new Agent.Happening(SolidBounce));
		Init();
	}

	private void SolidBounce()
	{
		// Bounces before the first pickup stay silent, because hasHadOwner is set only in Update
		// while owned.
		if (hasHadOwner)
		{
			SFXBrain.Play("sfx/player/gunBounce", this);
		}
	}

	private void Update()
	{
		if (!gear.HAS_OWNER)
		{
			return;
		}
		hasHadOwner = true;
		// The owner drops the gun when hurt only while it is empty.
		gear.DROPONHURT = OUTOFAMMO;
		if (ONCOOLDOWN)
		{
			cdtimer -= UnityEngine.Time.deltaTime;
		}
		if (OUTOFAMMO)
		{
			if (gear.owner.SHOOTBUTTONDOWN)
			{
				EmptyClick();
			}
		}
		else
		{
			// Any one of the checks below blocks the shot; otherwise a held button fires again
			// each time the cooldown runs out.
			bool canShoot = !ONCOOLDOWN;
			if (!gear.owner.CONTROLLABLE && !gear.owner.SHOOTINGOVERRIDE)
			{
				canShoot = false;
			}
			else if (gear.owner.DASHING)
			{
				canShoot = false;
			}
			else if (gear.owner.agent.STUNNED && !gear.owner.SHOOTINGOVERRIDE)
			{
				canShoot = false;
			}
			else if (God.IsNowhere(gear.owner.POS))
			{
				canShoot = false;
			}
			if (canShoot && gear.owner.SHOOTBUTTON)
			{
				Fire();
			}
		}
		gear.DARKENED = OUTOFAMMO;
		UpdateWhenOwned();
	}

	public virtual void Init()
	{
	}

	public virtual void UpdateWhenOwned()
	{
	}

	public virtual void OnPickup()
	{
		SFXBrain.Play("sfx/player/pickupGun", this, "gunType", (int)gunType);
		gear.owner.GUN = this;
		gear.owner.STATS.AddToList(IkkStats.gunsPickedUp, (int)gunType);
		if (gear.owner.onGetGun != null)
		{
			gear.owner.onGetGun();
		}
		Spawner.UnlockGun(gunType, agent);
	}

	public virtual void OnDrop()
	{
		gear.owner.GUN = null;
	}

	public void Reload(float amount = 1f)
	{
		if (AMMO < AMMOMAX)
		{
			// The amount is a fraction of AMMOMAX rounded up: AMMOMAX 15 and amount 0.25 adds
			// ceil(3.75) = 4. A full gun skips all effects.
			ammo += UnityEngine.Mathf.CeilToInt(AMMOMAX * amount);
			if (ammo > AMMOMAX)
			{
				ammo = AMMOMAX;
			}
			gear.Recoil(gear.AIM * 0.2f);
			SFXBrain.Play("sfx/player/reload", this, "gunType", (int)gunType, "lastShot", LAST_SHOT_VALUE);
			if (gear.HAS_OWNER)
			{
				ParticleBrain.Bloop(POS, -gear.owner.resolver.gravity + Uhh.RandomVector(0.75f), ColorScheme.BULLET);
			}
			agent.ANIM.SCALE = new UnityEngine.Vector2(0.75f, 1.25f);
			gear.jank = Uhh.RandomVector(1f);
		}
	}

	public virtual void EmptyClick()
	{
		UnityEngine.Vector2 kick = (agent.ANIM.ROT + Uhh.RandomVector(0.25f)) * 0.1f;
		gear.Recoil(kick);
		agent.ANIM.ROT += Uhh.Perp(kick) * agent.ANIM.lookdir;
		ParticleBrain.Exclam(gear.owner.POS, gear.owner.anim.COLOR);
		SFXBrain.Play("sfx/player/noAmmo", this);
	}

	public virtual UnityEngine.Vector2 ShootPos()
	{
		return POS;
	}

	public virtual void Fire()
	{
		UnityEngine.Vector2 aim = gear.AIM;
		UnityEngine.Vector2 shootPos = ShootPos();
		if (!worksUnderWater && gear.owner.resolver.InWATER)
		{
			SFXBrain.Play("sfx/player/noAmmo", this);
			ParticleBrain.WaterBubble(shootPos, aim * 15f);
			ParticleBrain.WaterBubble(shootPos, aim * 15f);
			ParticleBrain.WaterBubble(shootPos, aim * 15f);
			// Failing underwater spends no ammo but still starts the cooldown.
			ONCOOLDOWN = true;
		}
		else
		{
			Bullet bullet = shooter.Shoot(gear.owner.agent, shootPos, aim);
			bullet.damage += gear.owner.damageMod;
			bullet.scale += UnityEngine.Vector2.one * gear.owner.damageMod * 0.5f;
			if (bullet.ANIM != null)
			{
				bullet.ANIM.REN.flipX = aim.x < 0f;
			}
			// The cooldown length is read before the decrement, so the shot that empties the gun
			// still gets the normal cooldown.
			ONCOOLDOWN = true;
			// Captured before the decrement so the empty sound plays once, on the shot that
			// empties the gun.
			bool wasOutOfAmmo = OUTOFAMMO;
			ammo--;
			if (ammo <= 0)
			{
				ammo = 0;
				if (!wasOutOfAmmo)
				{
					SFXBrain.Play("sfx/player/noAmmo", this);
				}
			}
			gear.owner.STATS.AddTo(IkkStats.bulletsFired, 1);
			MuzzleFlash(shootPos, aim, ColorScheme.BULLET);
			Recoil(recoilForce);
			ShootSound();
		}
		// This runs in both branches and extends the cooldown by the owner's damageMod: cooldown
		// 0.125 with damageMod 2 adds 0.125, giving 0.25 in total.
		cdtimer += cooldown * gear.owner.damageMod * 0.5f;
	}

	public bool worksUnderWater = true;

	/// <summary>
	/// Runs from 0 when full to 1 when empty; 3 of 10 rounds left gives 0.7.
	/// </summary>
	private float LAST_SHOT_VALUE => UnityEngine.Mathf.Clamp01(1f - (float)ammo / AMMOMAX);

	protected void ShootSound()
	{
		SFXBrain.Play("sfx/player/shoot", this, "gunType", (int)gunType, "lastShot", LAST_SHOT_VALUE);
	}

	protected virtual void MuzzleFlash(UnityEngine.Vector2 p, UnityEngine.Vector2 d, UnityEngine.Color c)
	{
		ParticleBrain.MuzzleFlash(p, d, c);
	}

	public virtual void Recoil(float force)
	{
		if (gear.HAS_OWNER)
		{
			// The push is opposite the aim with a little jitter; the owner receives push * force,
			// so a force of 2 pushes the owner about four units.
			UnityEngine.Vector2 push = -gear.AIM * force;
			push += Uhh.RandomVector(0.1f);
			gear.Recoil(push * 0.1f);
			gear.owner.ShootRecoil(push * force);
			CameraBrain.Push((-push.normalized) * force * screenshakeMod);
			CameraBrain.Shake(0.2f * screenshakeMod);
		}
	}
}
