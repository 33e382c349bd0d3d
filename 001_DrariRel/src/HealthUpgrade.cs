/// <summary>
/// Raises the owner's hpMod by one while held; the first pickup that finds a head also heals it,
/// once per instance.
/// </summary>
public class HealthUpgrade : Upgrade
{
	private bool healedOnce;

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
		OWNER.hpMod--;
		base.OnDrop();
	}

	public override void OnPickup()
	{
		base.OnPickup();
		OWNER.hpMod++;
		if (!healedOnce && OWNER.HEAD != null)
		{
			OWNER.HEAD.Heal();
			healedOnce = true;
		}
	}
}
