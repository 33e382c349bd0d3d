using UnityEngine;

/// <summary>
/// Coin that flies into a nearby player's backpack. A combo coin pays into the combo score
/// instead and needs no backpack.
/// </summary>
public class Coin : Collectable
{
    public bool comboCoin;
    public bool onlyForIkk = true;

    bool pickedUp;

    public bool PICKED_UP { get { return pickedUp; } }

    public override void Init()
    {
        // Lets a freshly dropped coin scatter before it is drawn in.
        lockTimer = 0.5f;
    }

    public override bool WantsMe(Agent subject)
    {
        if (!base.WantsMe(subject)) return false;
        if (subject.IsIKK) return comboCoin || subject.IKK.BACKPACK != null;
        return !onlyForIkk;
    }

    /// <summary>
    /// Flies straight through solids to whatever target it is given.
    /// </summary>
    public void StopCaringAboutWalls()
    {
        agent.RESOLVER.DEAD = true;
    }

    public override void OnPickup()
    {
        if (target.IsIKK)
        {
            if (comboCoin)
            {
                target.IKK.PickupComboCoin(POS);
            }
            else if (target.IKK.BACKPACK != null)
            {
                target.IKK.BACKPACK.GetCoin(1);
                SFXBrain.Play("ui/coinPickup", this);
            }
            else
            {
                return;
            }
        }
        pickedUp = true;
        if (target.onPickedUpCoin != null) target.onPickedUpCoin(agent);
        base.OnPickup();

        agent.RESOLVER.VEL = Vector2.zero;
        agent.Die();
    }
}
