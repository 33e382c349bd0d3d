/*
 * Piece gives every gun, head and backpack the same pickup body: an agent with a small Resolver,
 * an IkkGear of the given type and message, and a TileLight. Gun, Head and Backpack each add their
 * own component on top of it. Upgrade builds a smaller body without IkkGear. FillLists fills a
 * Spawner's lists, keeping the spawner's own standard gun and head first. Unlike Finale's
 * templates, nothing here is cached, so each call builds new objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// Guns, heads, backpack and upgrades: every kind the game's enums name, as pickup prefabs.
/// </summary>
static class Gear
{
    static GameObject Piece(string name, IkkGear.GearType type, string message)
    {
        GameObject go = Bodies.Agent(name);
        go.Resolver<Resolver>(new Vector2(0.4f, 0.4f));
        // type and pickupMsg come from the caller; every piece gets the same hsvOffset of
        // (0,1,1,1).
        go.Add<IkkGear>(g => { g.type = type; g.pickupMsg = message; g.hsvOffset = new Color(0, 1, 1, 1); });
        go.AddComponent<TileLight>();
        return go;
    }

    public static GameObject Gun<T>(string name, Gun.GunType type, GameObject bullet = null, Action<T> set = null) where T : Gun
    {
        // The enum value's name is appended: GunType.shotgun gives "gun_shotgun".
        GameObject go = Piece(name, IkkGear.GearType.gun, "gun_" + type);
        // A gun without its own bullet gets a fresh "bullet" template of its own.
        go.Add<BulletShooter>(s => s.prefab = bullet ?? Bullet<Bullet>("bullet"));
        go.Add<T>(g => { g.gunType = type; set?.Invoke(g); });
        return go;
    }

    /// <summary>A head: the Head itself and, for special heads, the behaviour that makes them special.</summary>
    public static GameObject Head(string name, Head.HeadType type, params Type[] behaviours)
    {
        // "gun head" gives "head_gun" and "wall climber head" gives "head_wall_climber".
        GameObject go = Piece(name, IkkGear.GearType.head, "head_" + name.Replace(" head", "").Replace(' ', '_'));
        go.Add<Head>(h => { h.headType = type; h.hp = 2; });
        // With no behaviour types given, this yields a plain Head.
        foreach (Type b in behaviours) go.AddComponent(b);
        return go;
    }

    public static GameObject Backpack()
    {
        GameObject go = Piece("backpack", IkkGear.GearType.backpack, "backpack");
        go.AddComponent<Backpack>();
        return go;
    }

    public static GameObject Upgrade<T>(string name, Upgrade.UpgradeType type) where T : Upgrade
    {
        // Upgrades skip Piece: they get no IkkGear or TileLight and use a 0.3 resolver.
        GameObject go = Bodies.Agent(name);
        go.Resolver<Resolver>(new Vector2(0.3f, 0.3f));
        go.Add<T>(u =>
        {
            u.upgradeType = type;
            // "free buy upgrade" gives "upgrade_free_buy"; "enemy explodes upgrade" gives
            // "upgrade_enemy_explodes".
            u.pickup_message = "upgrade_" + name.Replace(" upgrade", "").Replace(' ', '_');
            u.arrow = Prefabs.Part(go.transform, "arrow");
        });
        return go;
    }

    public static GameObject Bullet<T>(string name, Action<T> set = null) where T : Bullet
    {
        GameObject go = Prefab(name);
        go.Sprite();
        go.AddComponent<Anim>();
        go.AddComponent<TileLight>();
        // A null set is allowed, since Add only invokes it when it is given.
        go.Add<T>(set);
        return go;
    }

    public static BulletShooter Shooter<T>(string name) where T : Bullet
    {
        // The bullet template is named after the shooter, such as "x bullet" for "x".
        return Prefab(name).Add<BulletShooter>(s => s.prefab = Bullet<T>(name + " bullet"));
    }

    public static void FillLists(Spawner s)
    {
        GameObject explosion = Bullet<Explosion>("explosion");
        // global:: is needed because this class's own Gun, Head, Upgrade and Bullet methods hide
        // the types of the same names.
        s.guns = new List<GameObject>
        {
            s.standardGun,
            Gun<Shotgun>("shotgun", global::Gun.GunType.shotgun),
            Gun<LaserRifle>("laser rifle", global::Gun.GunType.lasergun, Bullet<Laser>("laser", l => l.endLight = SpriteChild(l.transform, "end light"))),
            Gun<BubbleGun>("bubble gun", global::Gun.GunType.bubblegun, Bullet<BubbleBullet>("bubble")),
            Gun<WaterGun>("water gun", global::Gun.GunType.watergun, Bullet<WaterBullet>("water")),
            Gun<BaseballBat>("baseball bat", global::Gun.GunType.baseballbat, Bullet<BaseballBullet>("swing")),
            Gun<Slugger>("slugger", global::Gun.GunType.slugger, Bullet<BaseballBullet>("slug")),
            Gun<FlamePusher>("flame pusher", global::Gun.GunType.flamethrower, Bullet<Fire>("fire"), f =>
            {
                // Gun adds the BulletShooter before T, so this callback finds it with the fire
                // template as its prefab.
                f.flameBullet = f.GetComponent<BulletShooter>().prefab;
                f.smallBubble = Bullet<BubbleBullet>("small bubble");
            }),
            Gun<GrenadeLauncher>("grenade launcher", global::Gun.GunType.grenadelauncher, Bullet<Grenade>("grenade")),
        };
        s.heads = new List<GameObject>
        {
            s.standardHead,
            Head("gun head", global::Head.HeadType.gun, typeof(GunHead)),
            Head("ammo head", global::Head.HeadType.ammo, typeof(AmmoHead)),
            Head("block head", global::Head.HeadType.block, typeof(BlockHead)),
            Head("teddy head", global::Head.HeadType.teddy, typeof(TeddyHead)),
            Head("sight head", global::Head.HeadType.sight, typeof(SightHead)),
            Head("dash head", global::Head.HeadType.dash, typeof(DashHead)),
            Head("floaty head", global::Head.HeadType.floaty, typeof(FloatHead)),
            Head("flying head", global::Head.HeadType.flying, typeof(FlyingHead)),
            Head("ghost head", global::Head.HeadType.ghost, typeof(GhostHead)),
            Head("heart head", global::Head.HeadType.heart, typeof(HeartHead)),
            Head("gravity head", global::Head.HeadType.gravityHead, typeof(GravityHead)),
            Head("flip head", global::Head.HeadType.vvvvvvHead, typeof(VVVVVVHead)),
            Head("wall climber head", global::Head.HeadType.wallClimber, typeof(WallPassHead)),
        };
        s.upgrades = new List<GameObject>
        {
            Upgrade<AmmoUpgrade>("ammo upgrade", global::Upgrade.UpgradeType.ammoIncrease),
            Upgrade<DamageUpgrade>("damage upgrade", global::Upgrade.UpgradeType.damageIncrease),
            Upgrade<HealthUpgrade>("health upgrade", global::Upgrade.UpgradeType.hpIncrease),
            Upgrade<SpeedUpgrade>("speed upgrade", global::Upgrade.UpgradeType.speedIncrease),
            Upgrade<FreeBuyUpgrade>("free buy upgrade", global::Upgrade.UpgradeType.freeBuy),
            Upgrade<ReloadUpgrade>("reload upgrade", global::Upgrade.UpgradeType.reloading),
            Upgrade<SallyBabyUpgrade>("sally baby upgrade", global::Upgrade.UpgradeType.sallyBaby),
            Upgrade<JumpUpgrade>("jump upgrade", global::Upgrade.UpgradeType.jump),
            Upgrade<BulletBounceUpgrade>("bullet bounce upgrade", global::Upgrade.UpgradeType.bulletBounce),
            Upgrade<DashLengthUpgrade>("dash length upgrade", global::Upgrade.UpgradeType.dashLength),
            Upgrade<ExplodeUpgrade>("enemy explodes upgrade", global::Upgrade.UpgradeType.enemyExplodes),
            Upgrade<HeavyUpgrade>("heavy upgrade", global::Upgrade.UpgradeType.heavy),
        };
    }
}
