/// <summary>
/// Adds 0.75 to the owner's dashLengthMod on pickup and subtracts the same 0.75 on drop, so each
/// held copy adds its own share.
/// </summary>
public class DashLengthUpgrade : Upgrade
{
	private float amount = 0.75f;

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
		OWNER.dashLengthMod -= amount;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.dashLengthMod += amount;
	}
}
