/*
 * While held, adds 0.25 to the owner's ammoMod, and on pickup and on each onGetGun event tosses
 * one ammo pickup from the backpack, away from the owner with slight random spread.
 */
using UnityEngine;

public class ReloadUpgrade : Upgrade
{
	public override void OnDrop()
	{
		OWNER.onGetGun -= Reload;
		OWNER.ammoMod -= 0.25f;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.onGetGun += Reload;
		OWNER.ammoMod += 0.25f;
		Reload();
	}

	private void Reload()
	{
		Vector2 dir = (OWNER.BACKPACK.POS - OWNER.POS).normalized;
		dir += Uhh.RandomVector(0.15f);
		Spawner.Ammo(OWNER.BACKPACK.POS + dir * 0.5f, dir * 9f);
	}
}
