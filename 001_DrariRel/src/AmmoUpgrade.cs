/*
 * While held, raises the owner's ammoMod by 0.75 and tosses one ammo pickup out of the backpack on
 * pickup and each time the owner's onGetGun event fires.
 */
using UnityEngine;

public class AmmoUpgrade : Upgrade
{
	private float amount = 0.75f;

	public override void OnDrop()
	{
		OWNER.onGetGun -= Reload;
		OWNER.ammoMod -= amount;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.onGetGun += Reload;
		OWNER.ammoMod += amount;
		Reload();
	}

	private void Reload()
	{
		// Throws from the backpack, away from the owner's centre, with a little random spread.
		Vector2 throwDir = (OWNER.BACKPACK.POS - OWNER.POS).normalized;
		throwDir += Uhh.RandomVector(0.15f);
		Spawner.Ammo(OWNER.BACKPACK.POS + throwDir * 0.5f, throwDir * 9f);
	}
}
