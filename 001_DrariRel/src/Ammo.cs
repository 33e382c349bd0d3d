using UnityEngine;

/// <summary>
/// Ammo pickup drawn to a player whose gun is not full; it reloads that gun by a share of its
/// capacity.
/// </summary>
public class Ammo : Collectable
{
    public float amount = 0.25f;

    public override void Init()
    {
        lockTimer = 0.5f;
    }

    public override bool WantsMe(Agent subject)
    {
        return base.WantsMe(subject) && subject.IsIKK && subject.IKK.GUN != null && !subject.IKK.GUN.AMMO_FULL;
    }

    public override void OnPickup()
    {
        // The gun may have been dropped on the way; then the ammo stays in play.
        if (!target.IsIKK || target.IKK.GUN == null) return;

        target.IKK.GUN.Reload(amount);
        base.OnPickup();

        agent.RESOLVER.VEL = Vector2.zero;
        agent.Die();
    }
}
