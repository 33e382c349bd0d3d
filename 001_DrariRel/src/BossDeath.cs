/*
 * Runs a boss's death sequence. While the boss lives, it records blood-spawn points from the
 * assigned transforms, sets the music combo from lost health, times the fight, and cuts the score
 * reward each time a player is hurt. When the boss's onDeath event fires, OnDeath kills enemies
 * and bullets, pays out score, slows time and sets the dead flag. Update then sprays particles for
 * sequenceLength seconds while FixedUpdate eases the time scale back toward 1. SpawnGhost ends the
 * sequence by spawning a key ghost and putting the level into its chill state, after which Update
 * returns at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossDeath : MonoBehaviour {

    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }

    public int ghostIndex;
    public List<Transform> bloodTransforms = new List<Transform>();
    /// <summary>
    /// Parallel to bloodTransforms by index. Start fills it with zeros, and Update overwrites each
    /// entry with its transform's live position until the boss dies. An entry keeps its last known
    /// position once its transform is gone.
    /// </summary>
    List<Vector2> bloodPositions = new List<Vector2>();

    List<CorpsePart> corpseParts = new List<CorpsePart>();

    public Agent boss;
    public float sequenceLength = 7;
    int bloodIndex;
    public bool changeColorScheme = true;

    public float scoreworth = 1000;

    public float damageCost = .1f;

    public float fightTimer;

    Upgrade key;
    bool dead;
    bool spawnedGhost;
    /// <summary>
    /// Advanced by 291.24 each frame of the sequence so that successive bursts point in scattered
    /// directions.
    /// </summary>
    float angle;

    public int comboScore;

    List<Agent> ikks = new List<Agent>();


    void Start() {
        // Subscribing here means a death that happens before Start has run is not seen.
        boss.onDeath += OnDeath;

        for (int i = 0; i < bloodTransforms.Count; i++) {
            bloodPositions.Add(Vector2.zero);
        }
    }
    void Update() {
        if (spawnedGhost)
            return;

        PlayerCheck();
        UpdateTimer();
        DisableKeyGhosts();

        float hpPercent = boss.HP / boss.MAX_HP;
        // Maps lost health to 0 through 6. With hpPercent 0.4, (1 - 0.4) * 6.5 = 3.9 floors to 3;
        // at zero health 6.5 floors to 6.
        comboScore = Mathf.FloorToInt(Mathf.Clamp01(1 - hpPercent*1.0f) * 6.5f);
        MusicBrain.SetCombo(comboScore);


        if (GameProgression.PACIFIST_RUN) {
            CurrentLevel.CANENTERSNAKES = true;
        }

        if (dead) {

            if (sequenceLength > 0) {
                CameraBrain.Shake(1f);
                Vector2 dir = Uhh.VectorFromAngle(angle) * Random.Range(15f, 30f);
                // Cycles through the stored points one per frame. Each visited point creeps 1.5 to
                // 7.5 percent toward the boss, so the spray is drawn inward as the sequence runs.
                int index = bloodIndex % bloodPositions.Count;
                Vector2 pos = bloodPositions[index] + dir * Random.Range(0.025f, 0.1f);
                bloodPositions[index] = Vector2.Lerp(bloodPositions[index], POS, Random.Range(0.015f, 0.075f));

                // Frames rotate through blood, dust and bloop particles in turn, and a skull is
                // added every eleventh frame, starting with the first.
                int bloodType = (bloodIndex % 3);
                if (bloodType == 0) {
                    ParticleBrain.BossBlood(pos, dir, ColorScheme.ENEMY);
                } else if (bloodType == 1) {
                    ParticleBrain.Dust(pos, dir, ColorScheme.BULLET);
                } else
                    ParticleBrain.Bloop(pos, dir, ColorScheme.BULLET);

                if (bloodIndex % 11 == 0) {
                    ParticleBrain.BossSkull(pos, dir, ColorScheme.ENEMY);
                }


                bloodIndex++;
                angle += 291.24f;

                // Counts down in scaled time, so while the slow motion from OnDeath is in force
                // the sequence lasts longer in real time.
                sequenceLength -= Time.deltaTime;

                if (sequenceLength <= 0) {
                    SpawnGhost();
                }
            }
        } else if (bloodPositions.Count > 0) {
            for (int i = 0; i < bloodTransforms.Count; i++) {
                if (bloodTransforms[i]!=null)
                bloodPositions[i] = bloodTransforms[i].position;
            }
        }
    }

    private void FixedUpdate() {
        if (dead) {
            // Adds about 1/60 per fixed step, so starting from OnDeath's 0.1 the time scale
            // reaches 1 after 54 fixed steps.
            Time.timeScale = Mathf.Clamp01(Time.timeScale + 0.0166666661f);
        }
    }

    void DisableKeyGhosts() {
        // Re-applies SetDisabled(0.1f) to every key ghost each frame between the boss's death and
        // the point where snakes may be entered.
        if (dead && !CurrentLevel.CANENTERSNAKES) {

            foreach (KeyGhost keyGhost in God.KEY_GHOSTS)
            {
                if (keyGhost != null)
                    keyGhost.SetDisabled(0.1f);
            }
        }
    }

    void PlayerCheck() {
        for (int i = 0; i < God.IKKS.Count; i++) { 
            // Hooks each newly seen player exactly once. The ikks list prevents duplicate
            // subscriptions when players join mid-fight.
            if (!ikks.Contains(God.IKKS[i])) {
                ikks.Add(God.IKKS[i]);

                God.IKKS[i].onHurt += PlayerHurt;
            }
        }
    }

    void PlayerHurt(Agent subject) {
        // Each hit multiplies the worth by damageCost: with 1000 and 0.1, one hit leaves 100 and
        // two hits leave 10.
        scoreworth *= damageCost;
    }

    void UpdateTimer() {
        // The timer starts only after the boss has taken damage, and it stops at death.
        if (boss.HP < boss.MAX_HP && !dead) {
            fightTimer += Time.deltaTime;
        }
    }

    void SpawnGhost() {

        CameraBrain.Shake(3);

        IntroOverlay.Intro(ColorScheme.inst.bulletColor);
        ColorScheme.White();

        for (int i = 0; i < corpseParts.Count; i++) {
            Destroy(corpseParts[i].gameObject);
        }

        GameSettings.BOSS_EYES_FOLLOWING++;
        Agent ghost = Spawner.SpawnKeyGhost(POS);
        SFXBrain.Play("sfx/Friendemies/keyGhosts/appear", ghost);
        CurrentLevel.SetChill(true);
        CameraBrain.Shake(1);
        CurrentLevel.CANENTERSNAKES = true;
        MusicBrain.SetCombo(0, true);
        MusicBrain.Play("death_WORLD");
        // From here on, Update returns immediately.
        spawnedGhost = true;
    }


    void OnDeath() {
        // Sound stays disabled across the mass kills below and is re-enabled just before the
        // white-screen cue.
        SFXBrain.DISABLED = true;

        dead = true;
        angle = Uhh.RandomSine();

        if (changeColorScheme) {
            ColorScheme.Black();
        }
        IntroOverlay.Intro(ColorScheme.WHITE);

        foreach (Vector2 pos in bloodPositions) {
            ParticleBrain.BigDust(pos, Uhh.RandomVector(3, 7), ColorScheme.BULLET);
            ParticleBrain.BossSkull(pos, Vector2.zero, ColorScheme.ENEMY);
        }

        // Raised back toward 1 by FixedUpdate.
        Time.timeScale = 0.1f; //do like a slowmo

        bool particlesWereOn =  GameSettings.PARTICLES;
        // Particles are switched off during the mass kills and restored to their prior setting
        // afterwards.
        GameSettings.PARTICLES = false;
        for (int i = 0; i < God.ENEMIES.Count; i++) {
            if (God.ENEMIES[i] != null)
                God.ENEMIES[i].Die();
        }

        foreach (Bullet b in FindObjectsOfType<Bullet>()) {
            // Each bullet is moved to God.NOWHERE before Die, so it dies away from the play area.
            b.POS = God.NOWHERE;
            b.Die();
        }
        GameSettings.PARTICLES = particlesWereOn;

        int worth = Mathf.RoundToInt(scoreworth);
        for (int i = 0; i < God.IKKS.Count; i++) {
            // Each player's reward is the boss's worth plus that worth for each entry in its list.
            int reward = worth + God.IKKS[i].IKK.STATS.ValList(IkkStats.ghosts).Count * worth;
            // With a worth of 100 and two entries in the list, 300 is added.
            God.IKKS[i].IKK.STATS.AddTo(IkkStats.score, reward);

            if (God.IKKS[i].IKK.STATS._headsPickedUp == 0)
            {
                Achievements.Unlock("beatBossNoHead");
            }
        }
        SFXBrain.DISABLED = false;
        MusicBrain.SetPaused(true);
        SFXBrain.Play("mjusic/white_screen", this);


        // Each ghostIndex from 0 to 3 unlocks its own achievement; any other value unlocks none.
        if (ghostIndex ==0)
        {
            Achievements.Unlock("beatCaveBoss");
        }
        if (ghostIndex ==1)
        {
            Achievements.Unlock("beatRobotBoss");
        }        
        if (ghostIndex ==2)
        {
            Achievements.Unlock("beatGutsBoss");
        }
        if (ghostIndex ==3)
        {
            Achievements.Unlock("beatWaterBoss");
        }
    }
}
