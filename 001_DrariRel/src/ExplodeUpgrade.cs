/// <summary>
/// Turns the owner's explodeMod flag on after the base pickup and off again before the base drop.
/// </summary>
public class ExplodeUpgrade : Upgrade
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
		OWNER.explodeMod = false;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.explodeMod = true;
	}
}
