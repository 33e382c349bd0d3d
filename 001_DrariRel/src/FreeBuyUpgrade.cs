/// <summary>
/// Sets the owner's freeBuy flag to true after the base pickup and back to false before the base
/// drop.
/// </summary>
public class FreeBuyUpgrade : Upgrade
{
	public override void Init()
	{
		base.Init();
	}

	public override void OnDrop()
	{
		OWNER.freeBuy = false;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.freeBuy = true;
	}
}
