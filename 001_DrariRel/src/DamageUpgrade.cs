/// <summary>
/// Raises the owner's damageMod by one after the base pickup and lowers it by one before the base
/// drop.
/// </summary>
public class DamageUpgrade : Upgrade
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
		OWNER.damageMod--;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.damageMod++;
	}
}
