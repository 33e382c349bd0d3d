/*
 * A head gear that fires extra bullets while its owner holds shoot. It only fires while the owner
 * is visible, holds a gun and has ammo. Picking it up lowers the owner's ammoMod by 0.2, and
 * dropping it adds the 0.2 back. Before each shot, EmulateOwnersGun copies the owner's bullet
 * prefab, so the head fires what the owner's gun fires.
 */
using UnityEngine;

public class GunHead : MonoBehaviour {

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    public Transform nozzlepos;
    public GameObject standardBullet;
    private BulletShooter shooter;
    private IkkGear gear;
    /// <summary>
    /// Grows while shoot is held. While released it keeps filling until it passes shootDelay, so
    /// after a 1.25 s rest the next press fires at once.
    /// </summary>
    private float shootTimer;
    public float shootDelay = 1.25f;
    private bool canshoot = true;

    void Start() {
        shooter = GetComponent<BulletShooter>();
        gear = GetComponent<IkkGear>();
        gear.onPickup += Pickup;
        gear.onDrop += Drop;
    }
    void Drop() {
        gear.owner.ammoMod += 0.2f;
    }
    void Pickup() {
        // Paired with Drop: one pickup and drop leaves ammoMod where it was.
        gear.owner.ammoMod -= 0.2f;
    }

    void Update() {
        if (gear.HAS_OWNER && gear.owner.SEEABLE && gear.owner.GUN != null && !gear.owner.GUN.OUTOFAMMO) {
            if (gear.owner.SHOOTBUTTON) {
                shootTimer += Time.deltaTime;
                if (shootTimer > shootDelay) {
                    EmulateOwnersGun();
                    // Resetting after each shot means a held button fires once every shootDelay
                    // seconds.
                    shootTimer = 0;
                    if(canshoot) {
                        Vector2 gunPos = nozzlepos.position;
                        Vector2 dir = gear.owner.GUN.AIM;
                        Bullet bullet = shooter.Shoot(gear.owner.agent, gunPos, dir);
                        if(bullet.ANIM != null) {
                            // The bullet sprite is flipped when aiming right.
                            bullet.ANIM.REN.flipX = dir.x > 0;
                        }
                        ParticleBrain.MuzzleFlash(gunPos, dir, ColorScheme.BULLET);
                        // Recoil uses half of the aim vector.
                        gear.owner.ShootRecoil(dir * 0.5f);
                        SFXBrain.Play("sfx/player/heads/04gunShoot", this);
                    }
                }
            } else {
                if (shootTimer < shootDelay) {
                    shootTimer += Time.deltaTime;
                }
            }
            canshoot = true;
        }
    }

    /// <summary>
    /// Each listed gun type copies the owner's shooter prefab. Any other type, or a null gun, falls
    /// back to standardBullet. Running this before every shot means a weapon switch takes effect on
    /// the next shot.
    /// </summary>
    private void EmulateOwnersGun() {
        if (gear.owner.GUN != null) {
            if (gear.owner.GUN.gunType == Gun.GunType.lasergun) {
                shooter.prefab = gear.owner.GUN.SHOOTER.prefab;
            } else if (gear.owner.GUN.gunType == Gun.GunType.flamethrower) {
                shooter.prefab = gear.owner.GUN.SHOOTER.prefab;
            } else if (gear.owner.GUN.gunType == Gun.GunType.grenadelauncher) {
                shooter.prefab= gear.owner.GUN.SHOOTER.prefab;
            } else if (gear.owner.GUN.gunType == Gun.GunType.baseballbat) {
                shooter.prefab = gear.owner.GUN.SHOOTER.prefab;
            } else if (gear.owner.GUN.gunType == Gun.GunType.slugger) {
                shooter.prefab = gear.owner.GUN.SHOOTER.prefab;
            } else if (gear.owner.GUN.gunType == Gun.GunType.shotgun) {
                shooter.prefab = gear.owner.GUN.SHOOTER.prefab;
            } else if (gear.owner.GUN.gunType == Gun.GunType.bubblegun) {
                shooter.prefab = gear.owner.GUN.SHOOTER.prefab;
            } else if (gear.owner.GUN.gunType == Gun.GunType.watergun) {
                shooter.prefab = gear.owner.GUN.SHOOTER.prefab;
            } else {
                shooter.prefab = standardBullet;
            }
        } else {
            shooter.prefab = standardBullet;
        }
    }
}
