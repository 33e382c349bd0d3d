/*
 * Drives enemy reactions to damage and death through the Agent's onHurt and onDeath events, which
 * Start subscribes to. OnHurt records the last attacker, and OnDeath uses it to decide whether an
 * Ikk earns combo, kill stats, coins and death effects. DropCoins spreads heart, ammo and coin
 * pickups. Ammo comes from a static counter shared by every enemy, and combo coins scale with max
 * HP and combo level. Blessed enemies are bigger, lighter and tougher, and they spill extra coins
 * and blood when hit.
 */
using UnityEngine;
using System;

public class Enemy : MonoBehaviour {
    public bool blessed;
    [HideInInspector]
    public Agent agent;
    [HideInInspector]
    public Agent lastHurter;
    public Agent.Interaction onIkkHit;
    public bool dropCoins = true;

    #region InternalReferences
    static int totalDamage;
    #endregion

    // Start is called before the first frame update
    void Start() {
        agent = GetComponent<Agent>();
        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;

        if (blessed) {
            agent.COLORBRAIN.blessed = blessed;
            agent.COLORBRAIN.lightness = Mathf.Clamp(agent.COLORBRAIN.lightness + 0.2f, 0, 2);
            transform.localScale += Vector3.one * 0.25f;
            agent.RESOLVER.size += Vector2.one * 0.25f;
            agent.AlterHP(2);
        }
    }

    // Update is called once per frame
    void Update() {
    }

    void OnDeath() {
        // In friendly levels a death only shakes the camera and throws two dust puffs, skipping
        // all rewards.
        if (CurrentLevel.IsFRIENDLY) {
            CameraBrain.Shake(1f);
            for (var i = 0; i < 2; i++) {
                ParticleBrain.Dust(agent.POS, agent.RESOLVER.VEL * 0.5f + Uhh.RandomVector(agent.RESOLVER.VEL.magnitude * 0.25f), Color.Lerp(agent.ANIM.COLOR, ColorScheme.SHADOW, 0.66f));
            }
            return;
        }

        // Rewards need a mortal enemy whose last hurter was an Ikk, with coin drops turned on.
        if (!agent.IMMORTAL && lastHurter != null && dropCoins && lastHurter.IsIKK) { //DoT and stuff doesnt drop money
            God.COMBO.Dong(lastHurter.IKK);
            lastHurter.IKK.STATS.AddTo(IkkStats.kills, 1);
            // Offscreen kills still count for combo and stats, but they drop no coins and skip the
            // shake and death particles.
            if (!agent.OFFSCREEN) {
                DropCoins(lastHurter, Mathf.RoundToInt(agent.MAX_HP));
                CameraBrain.Shake(1);
                if (agent.ANIM != null) {
                    if (lastHurter.IsIKK && lastHurter.IKK.explodeMod) {
                        Spawner.Explode(lastHurter, agent.POS);
                    } else {
                        ParticleBrain.Skull(agent.POS, agent.ANIM.COLOR, God.COMBO.exp, God.COMBO.CUR_LEVEL_CAPPED);
                    }
                }
            }
            if (blessed) {
                SFXBrain.Play("sfx/Friendemies/enemyPinkDeath", this);
                var dir = Uhh.RandomSine();
                // Three blood bursts start at a random angle and step 120 degrees apart, each
                // jittered by up to 10 degrees.
                for (var i = 0; i < 3; i++) {
                    ParticleBrain.BossBlood(agent.POS, Uhh.VectorFromAngle(dir + UnityEngine.Random.Range(-1f, 1) * 10) * UnityEngine.Random.Range(20f, 30f), agent.ANIM.COLOR);
                    dir += 360 / 3;
                }
            }
        }
    }

    void OnHurt(Agent subject) {
        lastHurter = subject;
        if (lastHurter.IsIKK) {
            lastHurter.IKK.STATS.AddTo(IkkStats.enemiesHurt, 1);
        }
        if (!agent.OFFSCREEN) {
            CameraBrain.Shake(.25f * agent.LAST_HURT_AMOUNT);
            if (agent.RESOLVER != null) {
                CameraBrain.Push(agent.RESOLVER.VEL * 0.05f * agent.LAST_HURT_AMOUNT);
            }
        }
        if (blessed) {
            SFXBrain.Play("sfx/Friendemies/enemyPinkHurt", this);
            // Random.Range with ints excludes the upper bound, so each hit spills 1 to 3 coins,
            // each with blood in its direction.
            for (int coinCount = UnityEngine.Random.Range(1, 4), j = 0; j < coinCount; j++) {
                var vel = agent.RESOLVER.VEL * 2 + Uhh.RandomVector(1) * UnityEngine.Random.Range(5f, 20f);
                Spawner.Coin(agent.POS, vel);
                ParticleBrain.BossBlood(agent.POS, vel.normalized * UnityEngine.Random.Range(20f, 30f), agent.ANIM.COLOR);
            }
        }
    }

    public static void AddToAmmoCounter(int amount = 1) {
        totalDamage += amount;
    }

    void DropCoins(Agent caller, int maxHp) {
        if (!dropCoins) {
            return;
        }
        if (!agent.REAL) {
            return;
        }

        // A blessed kill by an Ikk with a head gives a heart if the head is below full HP, or else
        // three coins when it has a backpack. It also sends ammo toward the killer unless
        // ammoDropMod is set.
        if (blessed) {
            if (caller.IsIKK && caller.IKK.HEAD != null) {
                var vel = (caller.POS - agent.POS).normalized * 15;
                if (!caller.IKK.HEAD.FULL_HP) {
                    Spawner.Heart(agent.POS);
                } else if (caller.IKK.BACKPACK != null) {
                    Spawner.Coin(agent.POS, Uhh.RandomVector(1) * 15);
                    Spawner.Coin(agent.POS, Uhh.RandomVector(1) * 15);
                    Spawner.Coin(agent.POS, Uhh.RandomVector(1) * 15);
                }
                if (caller.IsIKK && !caller.IKK.ammoDropMod) {
                    Spawner.Ammo(agent.POS, vel);
                }
            }
        }

        // totalDamage is static, so kills across all enemies build toward the next ammo drop; max
        // HP 3 with two Ikks adds 6, which beats a threshold of 3 to 5 but not 6 to 9.
        totalDamage += maxHp * God.IKKS.Count;
        int ammoThreshold = UnityEngine.Random.Range(3, 10);
        if (totalDamage > ammoThreshold && caller.IsIKK && !caller.IKK.ammoDropMod) {
            int ammoDrops = God.IKKS.Count > 1 ? 2 : 1;
            for (var i = 0; i < ammoDrops; i++) {
                Spawner.Ammo(agent.POS, Uhh.RandomVector(2, 15) + agent.RESOLVER.VEL * 0.1f);
            }
            totalDamage = 0;
        }

        if (caller.IsIKK && God.COMBO.RUNNING) {
            // Combo coins are ceil(maxHp * level / 20), clamped to 0..9 and fanned evenly around a
            // circle with up to a quarter step of jitter; max HP 4 at level 7 gives ceil(1.4) = 2
            // coins, 180 degrees apart.
            int coinCount = Mathf.CeilToInt(maxHp * (God.COMBO.level / 20f));
            coinCount = Mathf.Clamp(coinCount, 0, 9);
            float angleStep = 360f / coinCount;
            for (int i = 0; i < coinCount; i++) {
                Vector2 vel = Uhh.VectorFromAngle(i * angleStep + UnityEngine.Random.Range(-0.25f, 0.25f) * angleStep) * 5f;
                vel += Uhh.RandomVector(2f, 15f);
                if (Uhh.Chance(5 * (God.COMBO.CUR_LEVEL_CAPPED - 1))) {
                    Spawner.ComboCoin(agent.POS, vel + agent.RESOLVER.VEL * 0.1f);
                } else {
                    Spawner.Coin(agent.POS, vel + agent.RESOLVER.VEL * 0.1f);
                }
                SFXBrain.Play("ui/enemyDropGood", this);
            }
        }
    }

    public void HitIkk(Agent subject) {
        if (onIkkHit != null) {
            onIkkHit(subject);
        }
    }
}
