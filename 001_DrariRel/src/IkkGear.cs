/*
 * A piece of gear that is either lying loose in the world or carried by an Ikk in one of the
 * enum's slots. Update handles both states: while carried it tints itself from the owner and hides
 * that owner's arrow for its slot; while loose it lets the closest controllable Ikk within 1.5
 * units take it, points the previous owner's arrow at it from afar and bloops to draw attention.
 * FixedUpdate keeps carried gear on the owner through SitOnPlayer. SetOwner and Drop switch
 * between the states, firing onPickup and onDrop and reparenting the transform.
 */
using System;
using UnityEngine;

public class IkkGear : MonoBehaviour
{
	public enum GearType
	{
		head,
		backpack,
		gun,
		special
	}

	public GearType type;

	public string pickupMsg = "null";

	public float carryWobble = 1f;

	public float rotationMod = 1f;

	/// <summary>
	/// Rotation easing factor in SitOnPlayer, scaled there by the pickup ramp t.
	/// </summary>
	public float rotZ = 0.3f;

	public Agent.Happening onPickup;

	public Agent.Happening onDrop;

	private bool darkened;

	public Vector2 velPush;

	public Vector2 velLimit;

	public Ikk owner;

	/// <summary>
	/// Kept after a drop so Update can aim that Ikk's arrow at this gear; cleared once that Ikk
	/// carries gear of this type again.
	/// </summary>
	public Ikk lastOwner;

	/// <summary>
	/// Carry offset from the owner; SitOnPlayer mirrors x by look direction and turns it by the aim
	/// angle.
	/// </summary>
	public Vector2 offset;

	/// <summary>
	/// upOffset and downOffset are blended in by how far the aim points along or against the
	/// owner's body up vector.
	/// </summary>
	public Vector2 upOffset;

	public Vector2 downOffset;

	public Color hsvOffset;

	/// <summary>
	/// Extra displacement applied at a tenth of its size to the carried position and eased back to
	/// zero every physics step.
	/// </summary>
	public Vector2 jank;

	private TileLight tileLight;

	private Agent agent;

	private Resolver resolver;

	/// <summary>
	/// Starts at 1 so a new piece is usable at once; Drop sets it to 0, so a dropped piece can't be
	/// taken for 0.5 seconds.
	/// </summary>
	private float timeSinceWorn = 1f;

	/// <summary>
	/// Drives t = clamp01(value * 10) in SitOnPlayer: 0 right after pickup or recoil, full after
	/// 0.1 seconds.
	/// </summary>
	private float timeSincePickedup;

	public Vector2 POS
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
			transform.rotation = Quaternion.Euler(0f, 0f, value);
		}
	}

	private float sine;

	private float angleOffset;

	public float ANGLEOFFSET
	{
		get
		{
			return angleOffset;
		}
		set
		{
			angleOffset = value;
		}
	}

	public Vector2 AIM
	{
		get
		{
			// Turns the rotation back by 90 degrees times the look sign, the fixed part of the
			// turn SitOnPlayer adds.
			return Uhh.VectorFromAngle(ROT - 90f * Mathf.Sign(resolver.LOOKDIR));
		}
	}

	public bool HAS_OWNER
	{
		get
		{
			return owner != null;
		}
	}

	private bool hadowner;

	public bool CANBEUSED
	{
		get
		{
			return timeSinceWorn > 0.5f;
		}
		set
		{
			// False blocks use for 0.5 seconds; true allows it at once.
			timeSinceWorn = ((!value) ? 0f : 1f);
		}
	}

	private float flopTimer;

	private bool dropOnHurt;

	public bool DROPONHURT
	{
		get
		{
			return dropOnHurt;
		}
		set
		{
			dropOnHurt = value;
		}
	}

	private bool blooped;

	public bool DARKENED
	{
		get
		{
			return darkened;
		}
		set
		{
			darkened = value;
		}
	}

	public bool GUN => type == GearType.gun;

	public bool HEAD => type == GearType.head;

	public bool BACKPACK => type == GearType.backpack;

	public Agent AGENT => agent;

	public void DelayFlopping()
	{
		// Restarts the bloop countdown at 2 seconds.
		flopTimer = 2f;
	}

	private void Awake()
	{
		agent = GetComponent<Agent>();
		resolver = GetComponent<Resolver>();
		tileLight = GetComponent<TileLight>();
		transform.SetParent(null);
		sine = Uhh.RandomSine();
		// A random first delay keeps loose pieces from blooping in step.
		flopTimer = UnityEngine.Random.Range(1f, 7f);
		resolver.TERMINALVELOCITY = 20f;
	}

	private void Update()
	{
		if (HAS_OWNER)
		{
			hadowner = true;
			lastOwner = owner;
			agent.LIGHT.Dim();
			Color.RGBToHSV(owner.anim.COLOR, out var H, out var S, out var V);
			// Hue shifts by hsvOffset.r with wraparound, saturation and value scale by g and b;
			// owner hue 0.9 with r 0.2 gives hue 0.1.
			agent.ANIM.COLOR = Color.HSVToRGB((H + hsvOffset.r) % 1f, S * hsvOffset.g, V * hsvOffset.b);
			owner.gearArrows[(int)type].TARSCALE = Vector2.zero;
		}
		else
		{
			agent.ANIM.COLOR = ColorScheme.GEAR;
			if (CANBEUSED)
			{
				Agent closest = God.ClosestIkk(agent, 1.5f, God.Controllable);
				if (closest != null)
				{
					InputPrompt.Juggle(agent);
					closest.IKK.HOVERINGGEAR = true;
					// An Ikk without gear of this type takes it on contact; holding the juggle
					// button takes it anyway and briefly locks that Ikk's control.
					bool take = !closest.IKK.HasGear(type);
					if (closest.IKK.JUGGLEBUTTONDOWN)
					{
						closest.IKK.SetUncontrollable(0.05f);
						take = true;
					}
					if (take)
					{
						SetOwner(closest.GetComponent<Ikk>());
						// Returning skips the rest of this frame's loose logic, including the
						// timeSinceWorn count and the darkening.
						return;
					}
				}
				tileLight.dimmable = !God.PlayersDowned();
				if (lastOwner != null && !lastOwner.dead)
				{
					if (lastOwner.HasGear(type))
					{
						lastOwner = null;
					}
					else
					{
						Vector2 toOwner = lastOwner.POS - POS;
						float arrowRange = 16f;
						// Past 16 units the last owner's arrow sits 13 units from that Ikk, toward
						// this gear; nearer, it shrinks away.
						if (toOwner.magnitude > arrowRange)
						{
							lastOwner.gearArrows[(int)type].POS = lastOwner.POS - toOwner.normalized * (arrowRange - 3f);
							lastOwner.gearArrows[(int)type].COLOR = agent.ANIM.COLOR;
							lastOwner.gearArrows[(int)type].TARSCALE = Vector2.one * 0.4f;
							lastOwner.gearArrows[(int)type].TARROT = toOwner;
						}
						else
						{
							lastOwner.gearArrows[(int)type].TARSCALE = Vector2.zero;
						}
					}
				}
				if (agent.ONSCREEN)
				{
					// Bloops only on screen and when the closest Ikk within 15 units lacks this
					// type: every 4.2 seconds, or every 1 second while players are downed.
					Agent nearby = God.ClosestIkk(agent, 15f);
					if ((bool)nearby && !nearby.IKK.HasGear(type))
					{
						flopTimer -= Time.deltaTime;
						if (flopTimer < 0f)
						{
							flopTimer = 4.2f;
							if (God.PlayersDowned())
							{
								flopTimer = 1f;
							}
							Vector2 bloopDir = (agent.RESOLVER.GROUNDED ? resolver.GROUNDNORMAL : agent.ANIM.ROT);
							ParticleBrain.Bloop(POS, Uhh.RotatedVector(bloopDir, UnityEngine.Random.Range(-1f, 1f) * 35f), ColorScheme.GEAR);
							SFXBrain.Play("sfx/itemHit", this);
							agent.ANIM.SCALE = Vector2.one * 1.2f;
						}
					}
				}
			}
			if (!resolver.GROUNDED)
			{
				// Spins while airborne at 77 degrees per second for each unit of vertical speed.
				ROT += Mathf.Abs(resolver.VEL.y) * Time.deltaTime * 77f;
			}
			timeSinceWorn += Time.deltaTime;
		}
		if (DARKENED)
		{
			// Applied after the other tinting, pulling the colour halfway to the shadow colour.
			agent.ANIM.COLOR = Color.Lerp(agent.ANIM.COLOR, ColorScheme.SHADOW, 0.5f);
		}
	}

	private void FixedUpdate()
	{
		if (HAS_OWNER)
		{
			SitOnPlayer();
			return;
		}
		if (resolver.COLTYPE == Resolver.CollisionType.disabled)
		{
			// Loose gear still set to disabled collision, as SitOnPlayer leaves it while the owner
			// is a droplet, goes through Drop, which restores simple collision.
			Drop();
		}
		// Restores gravity, which SitOnPlayer zeroes while carried.
		resolver.gravity = Vector2.down;
	}

	public void Die()
	{
		SFXBrain.Play("sfx/player/hurt", this);
		ParticleBrain.Dust(POS, AGENT.RESOLVER.GROUNDNORMAL * 2f + Uhh.RandomVector(3f), AGENT.ANIM.COLOR);
		for (int i = 0; i < 3; i++)
		{
			ParticleBrain.CoinBling(POS, AGENT.RESOLVER.GROUNDNORMAL * 15f + Uhh.RandomVector(7f), AGENT.ANIM.COLOR);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnDestroy()
	{
		// Hides the last owner's arrow so it doesn't keep pointing at a destroyed piece.
		if (lastOwner != null)
		{
			lastOwner.gearArrows[(int)type].TARSCALE = Vector2.zero;
		}
	}

	public void SetOwner(Ikk ikk)
	{
		// Passing null only clears the owner; it fires no onDrop and keeps the parent, unlike
		// Drop.
		if (lastOwner != null)
		{
			lastOwner.gearArrows[(int)type].TARSCALE = Vector2.zero;
		}
		owner = ikk;
		if (owner != null)
		{
			owner.UseGear(this, true);
			if (onPickup != null)
			{
				onPickup();
			}
			// Keeps the world position across reparenting; the restarted ramp then eases the gear
			// to its carry offset.
			Vector2 localOffset = POS - owner.POS;
			transform.SetParent(owner.transform);
			transform.localPosition = localOffset;
			timeSincePickedup = 0f;
			if (pickupMsg != "")
			{
				owner.GUI.DisplayPickupText(TextBank.Get(pickupMsg), POS + Vector2.up * 2f);
			}
		}
	}

	public void Drop()
	{
		// Loose gear launches against gravity at 20; carried gear goes along the owner's rotation,
		// pushed half a unit sideways against the look direction plus noise, at 40 in water.
		Vector2 dropDir = -resolver.gravity;
		float dropSpeed = 20f;
		if (owner != null)
		{
			dropDir = Uhh.VectorFromAngle(owner.ROT);
			dropDir += Uhh.Perp(dropDir) * 0.5f * (0 - owner.resolver.LOOKDIR);
			dropDir += Uhh.RandomVector(0.33f);
			if (owner.resolver.InWATER)
			{
				dropSpeed = 40f;
			}
		}
		Drop(dropDir.normalized * dropSpeed);
	}

	/// <summary>
	/// Fires onDrop before the gear leaves the owner's list; even without an owner it resets
	/// collision, grounding and parent.
	/// </summary>
	public void Drop(Vector2 dropdir)
	{
		if (owner != null)
		{
			if (onDrop != null)
			{
				onDrop();
			}
			owner.RemoveGearFromList(type);
			if (owner != null && transform != null)
			{
				POS = owner.POS;
				SFXBrain.Play("sfx/player/discard", this);
			}
			timeSinceWorn = 0f;
			resolver.VEL = dropdir;
		}
		blooped = false;
		owner = null;
		resolver.COLTYPE = Resolver.CollisionType.simple;
		resolver.GROUNDED = false;
		transform.SetParent(null);
	}

	/// <summary>
	/// Each physics step while carried: zero own velocity and gravity, build a target from aim,
	/// wobble, squash and up or down offsets, ease toward it, then raycast from the owner so it
	/// can't sit inside walls.
	/// </summary>
	private void SitOnPlayer()
	{
		resolver.VEL = Vector2.zero;
		resolver.gravity = Vector2.zero;
		int lookdir = owner.anim.lookdir;
		Vector2 aimDir = owner.AIMDIR;
		// Aim pointing into the slid wall is mirrored about the wall normal.
		if (owner.WALLSLIDING && Vector2.Dot(aimDir, owner.resolver.WALLNORMAL) < 0f)
		{
			aimDir = Uhh.Mirror(aimDir, owner.resolver.WALLNORMAL);
		}
		float aimAngle = Uhh.AngleFromVector(new Vector2(aimDir.x * lookdir, aimDir.y));
		Vector2 gearOffset = new Vector2(offset.x * lookdir, offset.y);
		gearOffset = Uhh.RotatedVector(gearOffset, (aimAngle + 90f) * lookdir);
		sine += Time.deltaTime;
		float wobbleSpeed = 1f;
		if (owner.CONTROLLABLE && (owner.resolver.IS_MOVING || (!owner.resolver.GROUNDED && owner.INPUTDIR.magnitude > 0.2f)) && !owner.WALLSLIDING)
		{
			wobbleSpeed *= 4f;
		}
		// Amplitude is 0.033 * speed * carryWobble; moving makes speed 4, so 0.132 with
		// carryWobble 1.
		Vector2 wobble = new Vector2(Mathf.Sin(sine * wobbleSpeed * 3.41515f), Mathf.Cos(sine * wobbleSpeed * 5.387515f)) * (0.033f * wobbleSpeed * carryWobble);
		float squash = owner.anim.SCALE.y - 1f;
		Vector2 squashOffset = (owner.anim.ROT + offset * 2f) * squash;
		float bodyAngle = Uhh.AngleFromVector(owner.anim.ROT);
		// In water or weightless the full upOffset applies regardless of aim.
		if (!owner.agent.SNAKEFOOD && (owner.resolver.InWATER || owner.resolver.WEIGHTLESS))
		{
			gearOffset += Uhh.RotatedVector(new Vector2(upOffset.x * lookdir, upOffset.y), bodyAngle);
		}
		else if (!owner.WALLSLIDING)
		{
			Vector2 bodyUp = owner.anim.ROT;
			float aimDot = Vector2.Dot(aimDir.normalized, bodyUp);
			float upAmount = Mathf.Clamp01(aimDot);
			gearOffset += Uhh.RotatedVector(new Vector2(upOffset.x * lookdir, upOffset.y), bodyAngle) * upAmount;
			float downAmount = Mathf.Clamp01(0f - aimDot);
			gearOffset += Uhh.RotatedVector(new Vector2(downOffset.x * lookdir, downOffset.y), bodyAngle) * downAmount;
		}
		if (owner.DASHING)
		{
			// While dashing, the offset is pulled toward its component along the dash direction.
			gearOffset = Vector2.Lerp(gearOffset, Uhh.Project(gearOffset, owner.DASHDIR), Uhh.CoefficientAdjustment(0.75f));
		}
		Vector2 localPos = base.transform.localPosition;
		Vector2 targetPos = gearOffset + squashOffset + wobble;
		localPos = Vector2.Lerp(localPos, targetPos, Uhh.CoefficientAdjustment(0.2f));
		// As a droplet the gear rises against gravity, loses collision, and the ramp is held at
		// 0.04, so t is 0.4.
		if (owner.DROPLET)
		{
			localPos -= owner.resolver.gravity * 0.5f;
			timeSincePickedup = 0.04f;
			resolver.COLTYPE = Resolver.CollisionType.disabled;
		}
		else
		{
			resolver.ResetCollisionType();
		}
		float t = Mathf.Clamp01(timeSincePickedup * 10f);
		base.transform.localPosition = Vector2.Lerp(base.transform.localPosition, localPos + jank * 0.1f, t);
		jank = Vector2.Lerp(jank, Vector2.zero, Uhh.CoefficientAdjustment(0.2f));
		if (!owner.resolver.DISABLED)
		{
			localPos = base.transform.localPosition;
			float skin = 0.5f;
			// Casts 0.5 units past the gear; a hit pulls it in to the hit distance minus 0.5, or
			// onto the owner's centre if the wall is within that margin.
			RaycastHit2D hit = Physics2D.Raycast(owner.POS, localPos.normalized, localPos.magnitude + skin, God.SOLIDMASK);
			if ((bool)hit.collider)
			{
				float hitDistance = hit.distance - skin;
				if (hitDistance < 0f)
				{
					base.transform.localPosition = Vector2.zero;
				}
				else
				{
					base.transform.localPosition = localPos.normalized * hitDistance;
				}
			}
		}
		ROT = Mathf.LerpAngle(ROT, Uhh.AngleFromVector(aimDir + wobble * carryWobble) + (90f + angleOffset) * lookdir, Uhh.CoefficientAdjustment(rotZ * t));
		base.transform.localScale = new Vector2(lookdir, 1f);
		resolver.LOOKDIR = lookdir;
		// Draw order relative to the owner: backpack -1, gun 2, head 3, special 0.
		int sortOffset = 0;
		if (type == GearType.backpack)
		{
			sortOffset = -1;
		}
		if (type == GearType.gun)
		{
			sortOffset = 2;
		}
		if (type == GearType.head)
		{
			sortOffset = 3;
		}
		agent.ANIM.SORTINGORDER = owner.anim.SORTINGORDER + sortOffset;
		timeSincePickedup += Time.deltaTime;
	}

	/// <summary>
	/// Restarting the ramp at 0 leaves the pushed position in place at first, then eases it back as
	/// t grows.
	/// </summary>
	public void Recoil(Vector2 dir)
	{
		timeSincePickedup = 0f;
		POS += dir;
	}
}
