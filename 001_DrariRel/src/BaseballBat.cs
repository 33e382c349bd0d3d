/*
 * Gun that spins a full turn on each swing and pushes an airborne owner along the aim. While held,
 * it refills its ammo whenever the owner's onResetMoves event fires.
 */
using UnityEngine;

public class BaseballBat : Gun
{
    private float rotFlip = 0;

    #region Overrides

    public override void Init()
    {
    }
    public override void UpdateWhenOwned()
    {
        // Closes 20% of the gap to zero each frame, so 360 becomes 288 and then 230.4, unwinding
        // the spin that Fire starts.
        rotFlip = Mathf.Lerp(rotFlip, 0, 0.2f);
        gear.ANGLEOFFSET = rotFlip;
    }

    public override void Fire()
    {
        base.Fire();

        rotFlip = 360;
        gear.AGENT.ANIM.SCALE = Vector2.one * 1.5f;

        if (!gear.owner.resolver.GROUNDED) //Push dude away if used while airborn
        {
            gear.owner.agent.Push(POS, AIM.normalized * 15, 0.5f);
        }
        CameraBrain.Push(-gear.AIM.normalized * 2f);
        CameraBrain.Shake(0.2f * screenshakeMod);
    }

    protected override void MuzzleFlash(Vector2 p, Vector2 d, Color c)
    {
    }
    public override Vector2 ShootPos()
    {
        return POS + gear.AIM * 1f;
    }

    public override void OnPickup()
    {
        // OnDrop removes this same handler, so a dropped bat stops refilling on the former owner's
        // resets.
        gear.owner.onResetMoves += ResetMoves;
        gear.owner.ammoDropMod = true;
        base.OnPickup();
    }
    public override void OnDrop()
    {
        gear.owner.onResetMoves -= ResetMoves;
        gear.owner.ammoDropMod = false;
        base.OnDrop();
    }
    private void ResetMoves()
    {
        AMMO = AMMOMAX;
    }

    public override void Recoil(float force)
    {
        if (gear.HAS_OWNER)
        {
            // Points opposite the aim with slight random jitter. The gear takes a tenth of it, and
            // the owner gets only its direction.
            var rec = (-gear.AIM * force);
            rec += Uhh.RandomVector(0.1f);
            gear.Recoil(rec * 0.1f);
            gear.owner.ShootRecoil(rec.normalized);
        }
    }

    #endregion Overrides
}
