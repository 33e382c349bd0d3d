/*
 * A head gear with its own hit points. Each hurt takes one hp and cancels the agent's normal hurt.
 * At hp 0 or below the head is darkened, and an unowned dark head dies when it lands, or when it
 * is in water while gear.CANBEUSED. Picking it up makes it the owner's HEAD, records stats, raises
 * onGetHead, unlocks the head type and, for a droplet owner, calls GetBackUp.
 */
using UnityEngine;

public class Head : MonoBehaviour {

    public enum HeadType { skull, floaty, dash, sight, gun, ammo, heart, flying, block, ghost, teddy, passWall, wallClimber, vvvvvvHead, gravityHead }
    public HeadType headType;

    public int hp = 1;
    private int maxhp;

    private IkkGear gear;

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    public bool FULL_HP => HP == MAX_HP;
    public int HP => hp;
    public int ACTUAL_MAX_HP => maxhp;
    /// <summary>
    /// The owner's hpMod is added and the total capped at 10; for example, maxhp 3 with hpMod 9
    /// gives 10.
    /// </summary>
    public int MAX_HP => gear.HAS_OWNER ? Mathf.Min(maxhp + gear.owner.hpMod, 10) : maxhp;

    public Agent AGENT => GEAR.AGENT;
    public IkkGear GEAR => gear;

    void Awake() {
        gear = GetComponent<IkkGear>();
    }

    void Start() {
        gear.AGENT.onHurt += OnHurt;
        // maxhp is the hp value set before Start.
        maxhp = hp;
        gear.onPickup += OnPickup;
        gear.onDrop += OnDrop;

        AGENT.RESOLVER.onGrounded += SolidBounce;
    }
    /// <summary>
    /// Counted up to 30 frames; bounce sounds are muted for the first 15, so spawn landings stay
    /// quiet.
    /// </summary>
    private int framesAlive = 0;
    private void SolidBounce() {
        if (framesAlive < 15) { return; }
        SFXBrain.Play("sfx/skullBounce", this);
    }

    void Update() {
        if (framesAlive < 30) { framesAlive++; }
        bool dark = hp <= 0;
        if (AGENT.RESOLVER.GROUNDED || (AGENT.RESOLVER.InWATER && gear.CANBEUSED)) {
            if (dark && !GEAR.HAS_OWNER) {
                gear.Die();
            }
        }

        gear.DARKENED = dark;
    }

    private void OnPickup() {
        SFXBrain.Play("sfx/player/pickupHead", this, "headType", (int)headType);
        gear.owner.HEAD = this;
        gear.owner.STATS.AddToList(IkkStats.headsPickedUp, (int)headType);
        if (gear.owner.DROPLET) {
            gear.owner.GetBackUp(2.25f);
        }

        if (gear.owner.onGetHead != null) {
            gear.owner.onGetHead();
        }

        Spawner.UnlockHead(headType, gear.AGENT);
    }
    private void OnDrop() {
        gear.owner.HEAD = null;
    }

    public void FullHeal() {
        // Runs MAX_HP single heals, each capped. From 0 or above this always reaches MAX_HP, but
        // from -2 with MAX_HP 3 it only reaches 1.
        for (int i = 0; i < MAX_HP; i++) {
            Heal();
        }
    }
    public void Heal() {
        if (hp < MAX_HP) {
            hp++;
        }
    }
    private void OnHurt(Agent caller) {
        // There is no floor, so repeated hits push hp below zero.
        hp--;
        gear.AGENT.CancelHurt();
        ParticleBrain.HeartBreak(POS, gear.AGENT.ANIM.COLOR);
    }

   
}
