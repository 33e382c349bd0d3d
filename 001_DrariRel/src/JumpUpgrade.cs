/// <summary>
/// Adds 2 to the owner's jumpMod and one air jump after the base pickup, and removes both before
/// the base drop.
/// </summary>
public class JumpUpgrade : Upgrade
{
	private float increase = 2f;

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
		OWNER.jumpMod -= increase;
		OWNER.airJumps--;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.jumpMod += increase;
		OWNER.airJumps++;
	}
}
