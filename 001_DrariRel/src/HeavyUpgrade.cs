/*
 * While held, the owner gets jumpMod +1, resolver weight 75 instead of 55, the heavyMod flag and a
 * 1.3 by 1.1 target scale; dropping restores fixed values rather than earlier ones.
 */
using UnityEngine;

public class HeavyUpgrade : Upgrade
{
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
		OWNER.jumpMod--;
		OWNER.resolver.weight = 55f;
		OWNER.heavyMod = false;
		OWNER.anim.TARSCALE = new Vector2(1f, 1f);
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.jumpMod++;
		OWNER.resolver.weight = 75f;
		OWNER.heavyMod = true;
		OWNER.anim.TARSCALE = new Vector2(1.3f, 1.1f);
	}
}
