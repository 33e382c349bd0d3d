/*
 * Spins with a double-sine wobble in its speed until its target is found, then finding it resets
 * the colour scheme and sets spin. While not picked up, not in hand and on screen it shines every
 * 3.75 seconds with three particles, a scale pop and a sound.
 */
using UnityEngine;

public class KeyUpgrade : Upgrade
{
	private DoubleSine dsine;

	private float blingTimer;

	private bool inHand;

	public override void Init()
	{
		base.Init();
		dsine = new DoubleSine();
	}

	public override void Draw()
	{
		base.Draw();
		if (!spin)
		{
			dsine.Update(Time.deltaTime);
			ROT += Time.deltaTime * (2f + Mathf.Sin(dsine.sine1) * 0.75f) * 15f;
		}
		if (PICKEDUP || inHand || agent.OFFSCREEN)
		{
			return;
		}
		blingTimer += Time.deltaTime;
		if (blingTimer > 3.75f)
		{
			Shine();
		}
	}

	public override void OnDrop()
	{
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
	}

	public override void OnFoundTarget()
	{
		ColorScheme.ResetColorScheme();
		spin = true;
		base.OnFoundTarget();
	}

	private void Shine()
	{
		blingTimer = 0f;
		float a = Uhh.RandomSine();
		for (int i = 0; i < 3; i++)
		{
			Vector2 dir = Uhh.VectorFromAngle(a);
			ParticleBrain.Bloop(POS + dir * Random.Range(0f, 1f), dir, ColorScheme.BULLET);
			// Steps about 120 degrees so the three bloops fan out evenly around the key.
			a += 119.88f;
		}
		agent.ANIM.SCALE = new Vector2(1.25f, 1.25f);
		SFXBrain.Play("ui/keyShine", this);
	}

	/// <summary>
	/// Marks the key held and picked up, which stops the shine timer.
	/// </summary>
	public void PutInHand()
	{
		inHand = true;
		pickedUp = true;
	}
}
