/*
 * Collectable upgrade that Ikk agents wearing a backpack can attract once lockTimer runs out.
 * Pickup adds it to that bag, reparents it under the bag, records stats and sets sound parameters.
 * BeforeDraw picks its colour, flashes once on unlock and runs the destroy countdown, while Draw
 * bobs it with a double sine. OnDrop relocks it and starts a 1.25 s countdown that ends in Die.
 */
using UnityEngine;

public class Upgrade : Collectable
{
    public UpgradeType upgradeType;
    private Ikk owner;
    public bool pickedUp = false;
    public Anim arrow;
    bool unlocked = false;
    public bool customColor = false;
    DoubleSine dsine;
    /// <summary>
    /// A value of -1 means no countdown; OnDrop sets it positive and BeforeDraw counts it down.
    /// </summary>
    private float destroyTimer = -1;
    public string pickup_message;

    [HideInInspector]public SpriteRenderer gui_icon;

    bool didParticles = false; //Prevent the upgrade's pickup particles from doing more than one instance

    public Ikk OWNER => owner;
    public bool PICKEDUP => pickedUp;

    public override void Init()
    {
        dsine = new DoubleSine();
        lockTimer = 1.25f;
        SFXBrain.Play("ui/upgradeSpawned", this);
    }
    public override bool WantsMe(Agent agent)
    {
        return (agent.IsIKK && agent.IKK.HasGear(IkkGear.GearType.backpack) && lockTimer <= 0);
    }
    public override void OnFoundTarget()
    {
        SFXBrain.Play("ui/upgradeAttract", this);
    }

    public override void BeforeDraw()
    {
        if (!customColor)
        {
            if (lockTimer > 0 && destroyTimer < 0) //Don't switch to the "upgrade" colorbrain value if it's being picked up or destroyed
            {
                agent.COLORBRAIN.value = ColorBrain.Value.other;
                agent.COLORBRAIN.defaultColor = ColorScheme.BGC;
            }
            else
            {
                agent.COLORBRAIN.value = ColorBrain.Value.upgrade;
                // unlocked flips only once, so the flash particles and sound fire on the first
                // unlocked frame only.
                if (!unlocked)
                {
                    Vector2 newdir = Uhh.RandomVector(1);
                    ParticleBrain.Bloop(POS, Uhh.Perp(newdir), ColorScheme.UPGRADE);
                    ParticleBrain.Bloop(POS, Uhh.Perp(-newdir), ColorScheme.UPGRADE);
                    SFXBrain.Play("ui/upgradeFlash", this);
                }
                unlocked = true;
            }
        }

        //Destroyed
        if (destroyTimer > 0)
        {
            destroyTimer -= Time.deltaTime;
            arrow.TARSCALE = Vector2.zero;
            // Spins while more than 0.5 s remain, which is the first 0.75 s of the 1.25 s
            // countdown.
            if (destroyTimer > 0.5f)
            {
                agent.Spin(77f);
            }
            // The outer check requires destroyTimer above zero, so this burst runs once, on the
            // frame the timer crosses zero.
            if (destroyTimer <= 0)
            {
                Vector2 newdir = Uhh.RandomVector(1);
                ParticleBrain.CoinBling(POS, newdir * Uhh.RandomVector(20, 30), ColorScheme.UPGRADE);
                ParticleBrain.CoinBling(POS, -newdir * Uhh.RandomVector(20, 30), ColorScheme.UPGRADE);
                ParticleBrain.CoinBling(POS, Uhh.Perp(newdir) * Uhh.RandomVector(20, 30), ColorScheme.UPGRADE);
                ParticleBrain.CoinBling(POS, Uhh.Perp(-newdir) * Uhh.RandomVector(20, 30), ColorScheme.UPGRADE);
                SFXBrain.Play("ui/upgradeDestroy", this);
                agent.Die();
            }
        }

        //Arrow
        arrow.TARROT = Uhh.VectorFromAngle(ROT);
        base.BeforeDraw();
    }

    public override void Draw()
    {
        // Eases the sprite offset 12.5% per frame toward a small double-sine wobble, and tilts up
        // to 10 degrees with sine1.
        agent.ANIM.offset = Vector2.Lerp(agent.ANIM.offset, -dsine.Dir(0) * 0.1f, 0.125f);
        ROT = Mathf.LerpAngle(ROT, Mathf.Sin(dsine.sine1) * 10, 0.125f);
        arrow.LOCPOS = (dsine.Dir(0) * 0.1f);
        dsine.Update(Time.deltaTime);
        base.Draw();
    }

    public virtual void OnDropFromBag()
    {
        agent.STUNNED = true;
        pickedUp = false;
        SFXBrain.Play("ui/upgradeDropped", this);
    }
    public virtual void OnDrop()
    {
        // Relocks attraction through WantsMe and starts the destroy countdown handled in
        // BeforeDraw.
        lockTimer = 5;
        destroyTimer = 1.25f; //Gets destroyed if not picked up
    }

    public override void OnPickup()
    {
        // Needs a target that is an Ikk with a backpack; otherwise nothing happens and pickedUp
        // stays unchanged.
        if (target != null && target.IsIKK && target.IKK.BACKPACK != null)
        {
            Backpack bag = target.IKK.BACKPACK;
            bag.AddUpgrade(this);
            onPickup?.Invoke();

            owner = target.IKK;
            // didParticles is never reset, so the burst and pickup text appear only on the first
            // pickup, even if the upgrade is dropped and picked up again.
            if (!didParticles)
            {
                // Perpendicular to the bag-to-owner line and scaled by 25, so the four blings
                // spread out in a cross.
                Vector2 newdir = Uhh.Perp(bag.POS - target.POS) * 25;
                ParticleBrain.Dust(bag.POS, Vector2.zero, agent.ANIM.COLOR);

                ParticleBrain.CoinBling(bag.POS, Uhh.Perp(-newdir), ColorScheme.UPGRADE);
                ParticleBrain.CoinBling(bag.POS, Uhh.Perp(newdir), ColorScheme.UPGRADE);
                ParticleBrain.CoinBling(bag.POS, newdir, ColorScheme.UPGRADE);
                ParticleBrain.CoinBling(bag.POS, -newdir, ColorScheme.UPGRADE);
                didParticles = true;

                if (!string.IsNullOrEmpty(pickup_message))
                    owner.GUI.DisplayPickupText(TextBank.Get(pickup_message), owner.POS + Vector2.up*2);
            }
            pickedUp = true;
            transform.SetParent(bag.transform);
            owner.STATS.AddToList(IkkStats.upgrades, (int)upgradeType);
            SFXBrain.SetGlobalParam("upgradeType", (int)upgradeType);
            // This is read after AddUpgrade, so the count already includes this upgrade.
            SFXBrain.SetGlobalParam("upgradeNumber", bag.upgrades.Count-1); //bag.upgrades.Count should be 1 for the first upgrade only
            SFXBrain.Play("ui/upgrade", this);
        }
    }

    public void DrawAttentionToGUI()
    {
        // Runs only after pickup, since owner is set there; each call enlarges the HUD icon by
        // 20%.
        if (PICKEDUP)
        {
            if (GameSettings.SHOWHUD)
            {
                Vector2 newdir = new Vector2(1, -1);
                Vector2 hudpos = gui_icon.transform.position;
                ParticleBrain.Bloop(gui_icon.transform, hudpos, newdir, agent.ANIM.COLOR);
                gui_icon.transform.localScale *= 1.2f;
            }
            owner.BACKPACK.Shake();
        }
    }

    public SpriteRenderer REN => agent.ANIM.REN;

    /// <summary>
    /// Members are cast to int for stats and sound parameters, so reordering them changes the
    /// recorded values.
    /// </summary>
    public enum UpgradeType
    {
        ammoIncrease,
        damageIncrease,
        hpIncrease,
        speedIncrease,
        freeBuy,
        reloading,
        sallyBaby,
        jump,
        bulletBounce,
        dashLength,
        ghostBullets,
        enemyExplodes,
        heavy
    }
}
