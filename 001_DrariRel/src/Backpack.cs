/*
 * Keeps a carried pack's upgrades and coins and reacts to its IkkGear being picked up or dropped.
 * Start subscribes to the gear's pickup and drop events and to the landing event, so an IkkGear
 * must sit on the same object. Upgrades in the bag are parked at God.NOWHERE every frame, and at
 * most five are held; adding a sixth pushes out the oldest. While PlayerDeathBrain reports a debt,
 * holding the last owner's jump button pays coins out of the pack one at a time to the coin
 * collector.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Backpack : MonoBehaviour {
	[HideInInspector] public IkkGear gear;
	public List<Upgrade> upgrades = new List<Upgrade>();
	bool hitground;
	int coins;
	float coinParticleCooldown;
	bool hasGun;
	/// <summary>
	/// Set once the gear has had an owner and never cleared here, so a pack that was never carried
	/// lands without the bounce sound.
	/// </summary>
	bool hasHadOwner;
	/// <summary>
	/// Seconds until the next coin is paid: 0.125 after a coin, 100 after running dry, and back to
	/// 0 whenever jump is released.
	/// </summary>
	float deathDebtDelay;
	public Vector2 POS {
		get { return transform.position;}
		set { transform.position = value;}
	}
	public float ROT {
		get { return transform.rotation.eulerAngles.z;}
		set { transform.rotation = Quaternion.Euler(0, 0, value);}
	}
	public Agent AGENT { get { return gear.AGENT; } }
	public List<Upgrade> UPGRADES { get{ return upgrades; } set{ upgrades = value;} }
	public int COINS { get { return coins; } set { coins = value; }}
	void Start() {
		gear = GetComponent<IkkGear>();
		gear.onDrop += OnDrop;
		gear.onPickup += OnPickup;
		AGENT.RESOLVER.onGrounded += SolidBounce;
	}
	void SolidBounce() {
		if(hasHadOwner) {
			SFXBrain.Play("sfx/player/backpackBounce", this);
		}
	}
    void Update() {
		// Bagged upgrades stay out of the scene each frame; DropUpgrade moves one back to the pack
		// only after it has left the list.
		for(int i = 0; i < upgrades.Count; i++) {
			upgrades[i].POS = God.NOWHERE;
		}
		if(gear.HAS_OWNER) {
			hasHadOwner = true;
		}
        if(coinParticleCooldown > 0) {
            coinParticleCooldown -= Time.deltaTime;
        }
		// PayDeathDebt reads lastOwner.controlid, so it only runs once the pack has had an owner.
		if(PlayerDeathBrain.HAS_DEBT && gear.lastOwner != null) {
			PayDeathDebt();
		}
    }
	void PayDeathDebt() {
		if(GameSettings.GAMEOVER || GameSettings.LOADINGLEVEL) {
			return;
		}
		if(coins > 0) {
			InputPrompt.Jump(AGENT);
			CameraBrain.Follow(gear.AGENT);
		}
		// The first coin goes on the press frame because the delay is 0 then. With 3 coins and
		// jump held, the coins leave about 0.125 s apart, then the next frame calls OutOfMoney and
		// sets a 100 s delay, so it is not called again until jump is released.
		if(God.ButtonPressed(gear.lastOwner.controlid, "jump")) {
			if(God.ButtonOnDown(gear.lastOwner.controlid, "jump")) {
				Vector2 dir = (PlayerDeathBrain.COIN_COLLECTOR.POS - POS).normalized;
				ParticleBrain.Bloop(POS, dir, Color.Lerp(AGENT.ANIM.COLOR, ColorScheme.SHADOW, 0.25f));
				SFXBrain.Play("ui/continueCoinCount", this);
			}

			if(deathDebtDelay > 0) {
				deathDebtDelay-= Time.deltaTime;
				return;
			}
			if(coins > 0) {
				PlayerDeathBrain.SummonCoin(Spawner.Coin(POS, Uhh.RandomVector(5, 35)).GetComponent<Coin>());
				if(AGENT.RESOLVER.GROUNDED) {
					AGENT.RESOLVER.Jump(UnityEngine.Random.Range(10f, 15f));
				}
				coins--;
				PlayerDeathBrain.PromiseCoin();
				SFXBrain.Play("ui/continueMoneySuction", this);
				deathDebtDelay = 0.125f;
			} else {
				ParticleBrain.CoinBling(POS, Uhh.RandomVector(3, 7), Color.Lerp(AGENT.ANIM.COLOR, ColorScheme.SHADOW, 0.5f));
				PlayerDeathBrain.OutOfMoney();
				deathDebtDelay = 100;
			}
			Shake();
		} else {
			deathDebtDelay = 0;
		}
	}
	public void OnPickup() {
		SFXBrain.Play("sfx/player/pickupBackpack", this);
		gear.owner.BACKPACK = this;
		if(gear.owner.onGetBackpack != null) {
			gear.owner.onGetBackpack();
		}
		for(int i = 0; i < upgrades.Count; i++) {
			upgrades[i].SetTarget(gear.owner.agent);
			upgrades[i].OnPickup();
		}
		gear.owner.STATS.AddTo(IkkStats.backpacksPickedUp, gameObject);
	}
	public bool FULL_ON_UPGRADES { get { return upgrades.Count == 5; } }
	/// <summary>
	/// A duplicate is not added twice but still fires onGetUpgrade, shakes and is hidden. When
	/// full, index 0 is dropped first so the list never passes five. gear.owner is dereferenced, so
	/// this needs an owner.
	/// </summary>
	public void AddUpgrade(Upgrade u) {
		if(!upgrades.Contains(u)) {
			if(FULL_ON_UPGRADES) { 
				upgrades[0].OnDrop();
				DropUpgrade(0);
			}
			upgrades.Add(u);
		}
        if (gear.owner.onGetUpgrade != null) {
			gear.owner.onGetUpgrade();
        }
		Shake();
		u.AGENT.RESOLVER.DISABLED = true;
		u.POS = God.NOWHERE;
	}
	public void DropUpgrade(Upgrade upgrade) {
		for(int i = 0; i < upgrades.Count; i++) {
			if(upgrades[i] == upgrade) {
				DropUpgrade(i);
				return;
			}
		}
	}
	/// <summary>
	/// The launch uses the pack's velocity plus a random offset. If the upgrade's owner is
	/// airborne, it is replaced by that owner's unit velocity. It is then scaled by 15, and
	/// Uhh.Perp of it is added at 5 to 10. For example, airborne moving up gives (0,15) plus the
	/// side push. RemoveAt comes last because the lines above index by i.
	/// </summary>
	public void DropUpgrade(int i) {
		upgrades[i].OnDropFromBag();
		upgrades[i].transform.SetParent(null);
		upgrades[i].AGENT.RESOLVER.ResetCollisionType();
		upgrades[i].POS = POS;
		Vector2 vel = AGENT.RESOLVER.VEL + Uhh.RandomVector(1, 5);
		if(!upgrades[i].OWNER.resolver.GROUNDED) vel = upgrades[i].OWNER.resolver.VEL.normalized;
		upgrades[i].AGENT.RESOLVER.VEL = (vel * 15) + (Uhh.Perp(vel).normalized * UnityEngine.Random.Range(5f, 10f));
		upgrades[i].AGENT.STUNNED = true;
		upgrades.RemoveAt(i);
		Shake();
	}
	private void OnDrop() {
		gear.owner.BACKPACK = null;
		foreach(Upgrade u in upgrades) {
			u.OnDrop();
		}
	}
    public void GetCoin(int amount) {
		coins += amount;
		Shake();
        // Particles are limited to one burst per 0.24 s. The integer Random.Range gives a speed of
        // 15 to 24.
        if(coinParticleCooldown <= 0) {
            Vector2 dir = gear.HAS_OWNER ? (POS - gear.owner.POS).normalized : Vector2.up;
            ParticleBrain.CoinBling(POS, dir * UnityEngine.Random.Range(15, 25), AGENT.ANIM.COLOR);
            coinParticleCooldown = 0.24f;
        }
		if(gear.HAS_OWNER) {
			gear.owner.STATS.AddTo(IkkStats.coinsTotal, amount);
		}
    }
    /// <summary>
    /// Squash and stretch keep the two axes summing to 2. A rand of 0.3 gives (0.7,1.3), or
    /// (1.3,0.7) when flipped.
    /// </summary>
    public void Shake() {
		gear.jank = Uhh.RandomVector(1);
		float rand = UnityEngine.Random.Range(0.2f, 0.4f);
		if(Uhh.Chance(50)) rand *= -1;
        gear.AGENT.ANIM.SCALE = new Vector2(1 - rand, 1 + rand);
    }
}
