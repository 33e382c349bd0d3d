/*
 * Runs a bonus round that turns the player's combo into coins. Start places two bouncy invisible
 * walls, marks the level as a bonus level and scatters 13 blueberries along the line from the
 * snake to the butthole. Update freezes the combo and, when a batch is used up, fills coinsToSpawn
 * from the combo: first from its level, then from its exp. It also tracks which players have
 * joined and steers the snake head toward the closest one. If a player who joined becomes
 * SNAKEFOOD, stopEverything flushes the combo and destroys the unpicked coins one at a time,
 * oldest first.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinTunnel : MonoBehaviour {

    public float levelWidth = 45f;

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    /// <summary>
    /// Spawned coins in spawn order; shutdown removes entries from the front.
    /// </summary>
    List<Coin> coins = new List<Coin>();
    /// <summary>
    /// Control ids of players that were seen at least once while not SNAKEFOOD; the first sighting
    /// of an id turns spawning on.
    /// </summary>
    List<int> activePlayers = new List<int>();
    public GameObject blueberry;
    public SnakeHead snakeHead;
    public Butthole butthole;

    Vector2 snakeStartPos, curSnakePos;
    Vector2 buttStartPos;

    int coinsToSpawn;
    /// <summary>
    /// For example, combo level 4 gives 12 coins, and the level then drops to 3.
    /// </summary>
    int coinsPerCombo = 3;
    float coinDelay;

    bool spawning;
    bool stopEverything;

    private void Start() {
        CreateInvisWall(Vector2.left);
        CreateInvisWall(Vector2.right);

        curSnakePos = snakeStartPos = snakeHead.POS;

        CurrentLevel.SetBonusLevel();
        MusicBrain.Play("weirdVibes");

        buttStartPos = butthole.POS;

        int blueberries = 13;
        for (int i = 0; i < blueberries; i++) {
            // p runs from 1/14 to 13/14, so no berry sits exactly on either end. Even i are pushed
            // right and odd i left, by 5% to 100% of levelWidth.
            float p = (i + 1) / (1f + blueberries);
            Vector2 loc = Vector2.Lerp(snakeHead.POS, butthole.POS, p);
            if (i % 2 == 0) {
                God.SpawnAgent(blueberry, loc + Vector2.right * Random.Range(0.05f, 1f) * levelWidth);
            } else {
                God.SpawnAgent(blueberry, loc + Vector2.left * Random.Range(0.05f, 1f) * levelWidth);
            }

        }

        SFXBrain.SetBonusWorld();
    }

    private void Update() {

        God.COMBO.Freeze();

        // A new batch is only drawn once the previous one is fully spawned.
        if (spawning && coinsToSpawn <= 0) {
            if (God.COMBO.level > 0 || God.COMBO.exp > 0) {
                if (God.COMBO.level > 0) {
                    coinsToSpawn = God.COMBO.level * coinsPerCombo;
                    God.COMBO.DecreaseLevel(1);

                    // Uses the level after the decrease: up to three extra blueberries at random
                    // spots.
                    int blueberries = Mathf.Clamp(God.COMBO.level, 0, 3);
                    for (int i = 0; i < blueberries; i++) {
                        Vector2 loc = RandomSpawnPos();
                        Agent berry = God.SpawnAgent(blueberry, loc);
                        ParticleBrain.Bloop(loc, Uhh.RandomVector(), ColorScheme.Blue());
                        SFXBrain.Play("sfx/world1/blueberryPop", berry);
                    }

                } else {
                    // For example, exp 5 queues 5 coins and leaves exp at 4.
                    coinsToSpawn = God.COMBO.exp;
                    God.COMBO.DecreaseExp(1);
                }
                // Spawning starts only when coinDelay goes below zero, so the first coin of a
                // batch comes about 0.25 s later.
                coinDelay = 0.25f;
            }
        }

        int participants = 0;
        foreach (Agent ikk in God.IKKS) {
            int controlId = ikk.IKK.controlid;
            if (ikk.IKK.DROPLET) {
                ikk.IKK.StopDroplet();
            }
            if (!ikk.SNAKEFOOD) {
                participants++;
                if (!activePlayers.Contains(controlId)) {
                    activePlayers.Add(controlId);
                    spawning = true;
                }
            } else {
                // A player who joined and is now snake food ends the round for everyone; nothing
                // here clears stopEverything again.
                if (activePlayers.Contains(controlId)) {
                    stopEverything = true;
                }
            }
        }

        if (participants > 0) {
            // x follows the closest player within 666 units. y only ever moves down, so the stored
            // target never rises.
            Vector2 target = curSnakePos;
            Agent closest = God.ClosestIkk(target, 666f);
            if (closest != null) {
                target.x = closest.POS.x;
                if (closest.POS.y < target.y) {
                    target.y = closest.POS.y;
                }
            }
            curSnakePos = target;
            // While the mouth is full the target is still stored, but the head does not move.
            if (!snakeHead.MOUTH_FULL) {
                snakeHead.MoveTo(target);
            }
        }

        if (stopEverything) {
            God.COMBO.Flush();
            ColorScheme.ResetColorScheme();
            coinDelay -= Time.deltaTime;
            if (coinDelay < 0) {
                // One coin goes per elapsed delay. Null or picked-up entries are removed without
                // resetting the delay, so the next frame goes straight on to the following coin.
                if (coins.Count > 0) {
                    if (coins[0] != null) {
                        if (!coins[0].PICKED_UP) {
                            coinDelay = Random.Range(0.01f, 0.05f);
                            SFXBrain.Play("ui/coinDestroy", coins[0]);
                            ParticleBrain.CoinBling(coins[0].POS, Uhh.RandomVector() * Random.Range(20f, 30f), Color.Lerp(ColorScheme.COIN, ColorScheme.SHADOW, 0.5f));
                            coins[0].AGENT.Die();
                        }

                    }
                    coins.RemoveAt(0);
                }
            }
        } else {
            if (coinsToSpawn > 0 && spawning) {
                // The countdown runs only between spawns, which gives gaps of 0.05 to 0.125 s.
                if (coinDelay < 0) {
                    coinsToSpawn--;
                    coinDelay = Random.Range(0.05f, 0.125f);

                    Vector2 spawnPos = RandomSpawnPos();
                    Vector2 spewDir = (Vector2.up + Uhh.RandomVector()) * Random.Range(1f, 5f);
                    Agent coin = Spawner.Coin(spawnPos, spewDir * 3);
                    coins.Add(coin.gameObject.GetComponent<Coin>());

                    ParticleBrain.Bloop(spawnPos, spewDir.normalized * Random.Range(20f, 30f), Color.Lerp(ColorScheme.COIN, ColorScheme.SHADOW, 0.5f));
                    SFXBrain.Play("ui/coinSpawn", coin);
                } else {
                    coinDelay -= Time.deltaTime;
                }
            }
        }

    }
    /// <summary>
    /// Picks a random point between the snake's start and the butthole's current position, shifted
    /// sideways by up to ±levelWidth.
    /// </summary>
    private Vector2 RandomSpawnPos() {
        float progress = Random.Range(0f, 1f);
        return Vector2.Lerp(snakeStartPos, butthole.POS, progress) + Vector2.right * Random.Range(-1f, 1f) * levelWidth;
    }
    private void CreateInvisWall(Vector2 d) {
        // Uses a fixed 45 units: for d = left (x = -1) the wall sits 45 units to the right, and
        // the reverse for d = right.
        InvisibleWall wall = new GameObject("invisWall") {
            transform = {
                position = transform.position + Vector3.left * d.x * 45
            }
        }.AddComponent<InvisibleWall>();
        wall.limitCamera = false;
        wall.blockDirection = d;
        wall.bouncy = true;
    }
}
