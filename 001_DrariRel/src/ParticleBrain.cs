/*
 * A single static instance owns a pool of 128 particle objects, built in Awake. Each static helper
 * picks a prefab by index and calls SetupParticle, which takes the first free pooled particle,
 * copies that prefab's settings only when the particle's ID differs, then places, colors and
 * launches it. When no particle is free, a flag makes later requests return null without searching
 * until LateUpdate clears it. Callers that adjust the returned particle must check it for null,
 * which also comes back when particles are off in GameSettings.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleBrain : MonoBehaviour {
    public List<Particle> prefabs = new List<Particle>();
    static ParticleBrain inst;
    List<Particle> particles = new List<Particle>();

    Transform container;

    void Awake() {
        // Only the first instance becomes inst and builds the pool. Later instances stay empty.
        if (inst == null) {
            inst = this;
            container = new GameObject("particles").transform;
            container.transform.SetParent(transform);

            for (int i = 0; i < prefabs.Count; i++) {
                // Caches each prefab's SpriteRenderer so SetupParticle can copy its sorting order
                // and flips.
                prefabs[i].REN = prefabs[i].GetComponent<SpriteRenderer>();
            }

            for (int i = 0; i < 128; i++) {
                var go = new GameObject("particle_" + (i + 1));
                go.transform.SetParent(container);
                var particle = go.AddComponent<Particle>();
                particle.REN = go.AddComponent<SpriteRenderer>();
                particles.Add(particle);
            }
        }
    }

    /// <summary>
    /// Puts every pooled particle back under the shared container.
    /// </summary>
    public static void PutParticlesInContainer() {
        for (int i = 0; i < inst.particles.Count; i++) {
            inst.particles[i].transform.SetParent(inst.container);
        }
    }	

    bool outofparticles;
    void LateUpdate() {
        outofparticles = false;
    }



    Particle SetupParticle(int id, Vector2 pos, Vector2 dir, Color color) {
        if (!GameSettings.PARTICLES) return null;
        if (inst.outofparticles) return null;
        for (int i = 0; i < particles.Count; i++) {
            // Destroyed particles compare equal to null in Unity. They are dropped, and i is
            // stepped back so the next entry is not skipped.
            if (particles[i] == null) {
                print("had to clean up particle list !!");
                particles.RemoveAt(i);
                i--;
            } else if (particles[i].FREE) {
                var p = particles[i];
                // id indexes prefabs directly, so it must be below prefabs.Count.
                var prefab = prefabs[id];
                // Prefab settings are only copied when the particle last served a different
                // prefab. Scale, parent, color and position are reset on every use.
                if (p.ID != id) {
                    p.ID = id;
                    p.sprites.Clear();
                    for (int ii = 0; ii < prefab.sprites.Count; ii++) p.sprites.Add(prefab.sprites[ii]);
                    p.noRotation = prefab.noRotation;
                    p.frameLength = prefab.frameLength;
                    p.loopAnim = prefab.loopAnim;
                    p.rattle = prefab.rattle;
                    p.speedDecay = prefab.speedDecay;
                    p.shrinkingSpeedDecay = prefab.shrinkingSpeedDecay;
                    p.weight = prefab.weight;
                    p.shrinkSpeed = prefab.shrinkSpeed;
                    p.turningSpeed = prefab.turningSpeed;
                    p.turningDelay = prefab.turningDelay;
                    p.shrinkDelay = prefab.shrinkDelay;
                    p.REN.sortingOrder = prefab.REN.sortingOrder;
                    p.REN.flipX = prefab.REN.flipX;
                    p.REN.flipY = prefab.REN.flipY;
                    p.bounceOnSolids = prefab.bounceOnSolids;
                    p.onlyUnderWater = prefab.onlyUnderWater;
                }
                p.transform.parent = container;
                // Scale is restored each time because helpers such as BulletFlash and Skull
                // multiply it afterwards.
                p.transform.localScale = prefab.transform.localScale;
                p.REN.color = color;
                p.POS = pos;
                p.Init(dir);
                return p;
            }
        }
        print("out of particles!! " + particles.Count);
        inst.outofparticles = true;

        return null;
    }

    public static void CleanUp() {
        for (int i = 0; i < inst.particles.Count; i++) {
            if (inst.particles[i] == null) {
                inst.particles.RemoveAt(i);
                i--;
            }
        }
    }

    #region PREFABS
    public static void BulletFlash(Vector2 pos, Vector2 dir, Color color, float scale = 1) {
        color = ColorScheme.ComboInverted(color);
        dir = dir.normalized;
        // Starts half a unit along dir, with a near-zero velocity that still carries the
        // direction.
        var p = inst.SetupParticle(0, pos + dir * 0.5f, dir * 0.01f, color);
        if (p != null) {
            p.transform.localScale *= scale;
        }
    }

    public static void MuzzleFlash(Vector2 pos, Vector2 dir, Color color) {
        color = ColorScheme.ComboInverted(color);
        dir = dir.normalized;
        inst.SetupParticle(1, pos + dir * 0.5f, dir * 0.01f, color);
    }

    public static void Blood(Vector2 pos, Vector2 dir, Color color) {
        color = ColorScheme.ComboInverted(color);
        inst.SetupParticle(2, pos, dir, color);
    }

    public static void Skull(Vector2 pos, Color color, int comboexp, int combolevel) {
        color = ColorScheme.ComboInverted(color);
        // The skull appears only with a positive combo level, growing 20% per level. Three blood
        // drops follow, spaced 120° apart with up to 60° of jitter.
        if (combolevel > 0) {
            var p = inst.SetupParticle(3, pos, Vector2.up * 0.1f, color);
            if (p != null) p.transform.localScale *= (1 + combolevel * 0.2f);
        }

        float randomangle = Random.Range(0f, 360f);
        for (int i = 0; i < 3; i++) {
            Vector2 dir = Uhh.VectorFromAngle(randomangle + i * 120 + Random.Range(0, 60));
            Blood(pos, dir * Random.Range(10f, 15f), color);
        }

        randomangle = Random.Range(0f, 360f);
        // Dust count is comboexp − 2, clamped to 0..3. comboexp 4 gives 2, and comboexp 0 gives 3.
        // comboexp 1 or 2 gives 0, so the loop does not run.
        int amount = Mathf.Clamp(comboexp - 2, 0, 3);
        if (comboexp == 0) amount = 3;
        float angle = 360f / amount;
        for (int i = 0; i < amount; i++) {
            Vector2 dir = Uhh.VectorFromAngle(randomangle + i * angle + Random.Range(0, 60));
            Dust(pos, dir * Random.Range(0.5f, 7f), color);
        }
    }

    public static void Dust(Vector2 pos, Vector2 dir, Color color) {
        inst.SetupParticle(4, pos, dir, color);
    }

    public static void BulletDeflect(Vector2 pos, Vector2 dir, Color color) {
        dir = dir.normalized;
        inst.SetupParticle(5, pos + dir * 0.5f, dir * 0.01f, color);
    }

    public static void CoinBling(Vector2 pos, Vector2 dir, Color color) {
        inst.SetupParticle(6, pos, dir, color);
    }

    public static void HeartBreak(Vector2 pos, Color color) {
        inst.SetupParticle(7, pos, Vector2.up * 0.05f, color);
    }

    public static void Flame(Vector2 pos, Vector2 dir, Color color) {
        inst.SetupParticle(8, pos, dir, color);
    }

    public static void BigDust(Vector2 pos, Vector2 dir, Color color) {
        inst.SetupParticle(9, pos, dir, color);
    }

    public static void Exclam(Vector2 pos, Color color) {
        inst.SetupParticle(10, pos, ExclamDir(), color);
    }

    public static void Question(Vector2 pos, Color color) {
        inst.SetupParticle(11, pos, ExclamDir(), color);
    }

    static Vector2 ExclamDir() {
        // Up plus a small random offset from Uhh.RandomVector(0.25f), scaled by 44.
        return (Vector2.up + Uhh.RandomVector(0.25f)) * 44;
    }

    public static void BossSkull(Vector2 pos, Vector2 dir, Color color) {
        // Uses the skull prefab without color inversion, at a random size from 1 to 3 times.
        var p = inst.SetupParticle(3, pos, Vector2.up * 0.1f, color);
        if (p != null) p.transform.localScale *= Random.Range(1f, 3f);
    }
    public static void BossBlood(Vector2 pos, Vector2 dir, Color color) {
        inst.SetupParticle(13, pos, dir, color);
    }
    public static void Sweat(Vector2 pos, Vector2 dir, Color color) {
        // The integer Random.Range excludes 3, giving 1 or 2 drops. The first drop turns −30° to
        // −15°, the second 0° to 15°.
        int amount = Random.Range(1, 3);
        for (int i = 0; i < amount; i++) {
            Vector2 dropDir = Uhh.RotatedVector(dir, (i - Random.Range(0.5f, 1)) * 30) * Random.Range(0.75f, 1);
            inst.SetupParticle(14, pos, dropDir, color);
        }
    }

    public static void WaterBubble(Vector2 pos, Vector2 dir) {
        // Random spread grows with the speed passed in.
        var newdir = Uhh.RandomVector(dir.magnitude * 0.5f + 1) + dir;
        var color = Color.Lerp(ColorScheme.WATER, ColorScheme.SMOKE, 0.75f);
        inst.SetupParticle(15, pos, newdir, color);
    }
    public static void WaterSplash(Vector2 pos, Vector2 dir, int n) {
        // Rotates back by half the fan first (integer n / 2), then steps 25° per drop. For n = 3
        // that gives −25°, 0° and 25°; for n = 1 there is no offset. Each drop also gets an upward
        // kick of 5.
        dir = Uhh.RotatedVector(dir, -25 * (n / 2));
        for (int i = 0; i < n; i++) {
            Vector2 newdir = Uhh.RotatedVector(dir, Random.Range(-1f, 1f) * 10);
            inst.SetupParticle(16, pos, Vector2.up * 5 + newdir * Random.Range(0.8f, 1.1f), ColorScheme.RandomWaterColor(0.9f));
            dir = Uhh.RotatedVector(dir, 25);
        }
    }
    public static void Droplet(Vector2 pos, Vector2 dir, Color color, int sortingOrder = -1) {
        var p = inst.SetupParticle(17, pos, dir, color);
        if (p == null) return;
        // A reused droplet keeps the last order it was given, so the default is set back too.
        p.REN.sortingOrder = sortingOrder != -1 ? sortingOrder : inst.prefabs[17].REN.sortingOrder;
    }
    public static void Bloop(Vector2 pos, Vector2 dir, Color color) {
        inst.SetupParticle(18, pos + dir.normalized * 3, dir.normalized * 0.01f, color);
    }
    public static void Bloop(Transform owner, Vector2 pos, Vector2 dir, Color color) {
        // Same as the other Bloop, but starts a random 2–3 units out instead of a fixed 3.
        inst.SetupParticle(18, pos + dir.normalized * Random.Range(2f, 3f), dir.normalized * 0.01f, color);
    }
    public static void Steam(Vector2 pos, Vector2 dir, Color color) {
        inst.SetupParticle(19, pos + dir.normalized * Random.Range(2f, 3f), dir.normalized * 0.01f, color);
    }
    public static void HurtRadius(Vector2 pos, float radius, Color color) {
        var p = inst.SetupParticle(20, pos, Uhh.RandomVector(0.01f), color);
        if (p == null) return;
        // This replaces the prefab scale: radius 4.6 gives scale 2.
        p.transform.localScale = Vector2.one * (radius / 2.3f);
    }
    public static void BubblePop(Vector2 pos, Color color) {
        inst.SetupParticle(21, pos, Uhh.RandomVector(0.01f), color);
    }

    public static void Platform(Vector2 pos, Vector2 dir, Color color, float popDelay) {
        var p = inst.SetupParticle(22, pos, dir, color);
        if (p == null) return;
        // Rotation, platform timing and the level's platform sprite are applied after
        // SetupParticle has set the particle up.
        p.ROT = 0;
        p.PlatformSetup(popDelay);
        p.REN.sprite = CurrentLevel.DOUBLEJUMP_PLATFORM;
    }
    #endregion
}
