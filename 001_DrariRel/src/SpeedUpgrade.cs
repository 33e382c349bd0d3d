/// <summary>
/// Adds 0.5 to the owner's speedMod after the base pickup and removes the same 0.5 before the base
/// drop.
/// </summary>
public class SpeedUpgrade : Upgrade
{
	private float increase = 0.5f;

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
		OWNER.speedMod -= increase;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.speedMod += increase;
	}
}
