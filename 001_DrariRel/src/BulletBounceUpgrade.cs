/*
 * Adds 2 to the owner's bulletBounceMod after the base pickup, and takes the same 2 back before
 * the base drop runs.
 */
using UnityEngine;

public class BulletBounceUpgrade : Upgrade
{
	private int amount = 2;

	public override void Init()
	{
		base.Init();
	}

	public override void Draw()
	{
		base.Draw();
	}

	public override void OnDrop()
	{
		OWNER.bulletBounceMod -= amount;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.bulletBounceMod += amount;
	}
}
