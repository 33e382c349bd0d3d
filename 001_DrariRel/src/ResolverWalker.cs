/*
 * Turns direction input into velocity for a walking body and lets it drop through one-way
 * platforms. Move projects the input onto the axis perpendicular to gravity, or to the ground
 * normal when grounded. PassThroughPlatforms sets a timer that Physics counts down before platform
 * collision comes back.
 */
using UnityEngine;

public class ResolverWalker : Resolver
{
	protected override void InAwake()
	{
		this.baseFriction = this.friction;
		this.SetColType(Resolver.CollisionType.megamanLike);
	}

	public override void Physics()
	{
		base.Physics();
		if (this.PASSTHROUGHPLATFORMS && this.passPlatformsTimer > 0f)
		{
			this.passPlatformsTimer -= Time.deltaTime;
			if (this.passPlatformsTimer <= 0f)
			{
				this.PASSTHROUGHPLATFORMS = false;
			}
		}
	}

	public override void Move(Vector2 dir)
	{
		Vector2 runAxis = Uhh.Perp(this.gravity);
		if (this.GROUNDED)
		{
			runAxis = Uhh.Perp(-this.GROUNDNORMAL);
		}
		float runInput = Vector2.Dot(dir, runAxis);
		// Input must exceed 0.3 along the run axis to count; in water or when weightless the full
		// 2D magnitude is tested instead.
		this.IsMoving = (Mathf.Abs(runInput) > 0.3f);
		if (this.InWATER || this.WEIGHTLESS)
		{
			this.IsMoving = (dir.magnitude > 0.3f);
		}
		if (!this.IsMoving)
		{
			dir = Vector2.zero;
			return;
		}
		if (!this.WALLED)
		{
			this.lookdir = (int)Mathf.Sign(runInput);
		}
		// Friction is set to zero while input is held.
		this.friction = 0f;
		float control = this.airControl;
		if (this.GROUNDED)
		{
			control = this.groundControl;
		}
		if (this.InWATER || this.WEIGHTLESS)
		{
			// Swimming or floating blends the velocity toward the full 2D target, using control
			// adjusted through Uhh.CoefficientAdjustment as the blend factor.
			this.VEL = Vector2.Lerp(this.VEL, dir * this.movespeed, Uhh.CoefficientAdjustment(control, 120f));
			return;
		}
		base.SetHorisontalDirection(dir * this.movespeed, control);
	}

	public bool PointingDown(Vector2 dir)
	{
		return Vector2.Dot(dir, this.gravity) > 0.55f;
	}

	public void PassThroughPlatforms()
	{
		float dropWindow = 0.001f;
		if (this.GROUNDED)
		{
			// The drop window grows with weight: weight 55 gives 0.275 s and weight 110 gives 0.55
			// s; airborne it is only 0.001 s.
			dropWindow = this.weight * 0.275f / 55f;
		}
		// A window that is already running is never shortened.
		if (dropWindow > this.passPlatformsTimer)
		{
			this.passPlatformsTimer = dropWindow;
		}
		this.PASSTHROUGHPLATFORMS = true;
	}

	public float movespeed = 15f;

	public float groundControl = 0.2f;

	public float airControl = 0.05f;

	private float baseFriction;

	private float passPlatformsTimer;
}
