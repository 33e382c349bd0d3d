/*
 * Drives the final boss. It bobs around a start point on a sine path that speeds up as health
 * drops, and drips tears from two skull eyes in turn. Once it has taken damage, it also fires from
 * the key ghosts one at a time on a timer that shortens with lost health. Hurt applies damage,
 * stretches the tentacles, kicks the upper teeth and launches a knife whenever health passes a
 * shrinking threshold. When OnHurt sees HP below 1 it runs the death sequence once, and from then
 * on Update only plays the falling, bleeding death animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class FinalBoss : MonoBehaviour
{
    /// <summary>
    /// Set only in OnHurt; read through DEAD by this class and by the overlay, teeth and knives.
    /// </summary>
    bool dead = false;
    Agent agent;

    public Transform leftEye;
    public Transform centerEye;
    public Transform rightEye;
    public Transform knifeSpawnPoint;
    public FinalBossPart upperTeethRow;

    public List<GameObject> knifePrefabs = new List<GameObject>();

    /// <summary>
    /// Rest point for the sine bob; after death Update keeps moving it so the body drifts down and
    /// sideways.
    /// </summary>
    Vector2 startpos;
    DoubleSine dsine;

    Vector2 vel;
    public ProgressBar healthBar;

    int knivesSpawned;
    /// <summary>
    /// Health ratio below which the next Hurt launches a knife; each launch multiplies it by 0.85,
    /// so thresholds run 0.95, 0.8075, 0.686 and so on.
    /// </summary>
    float knifeSpawnValue = 0.95f;

    public BulletShooter eyeShooter;
    public BulletShooter tearShooter;

    /// <summary>
    /// Counts down to the next eye shot; Awake starts it at 1.5 s and each shot resets it from
    /// remaining health.
    /// </summary>
    float shootTimer;
    float shootDelayMax = 3.75f;
    float shootDelayMin = 0.25f;
    /// <summary>
    /// Rotates through God.KEY_GHOSTS; advanced on each shot and on each ghost skipped because it
    /// cannot shoot.
    /// </summary>
    int shootID;

    float deathFallSpeed;

    float deathParticleTimer;

    List<Tentacle> tentacles = new List<Tentacle>();
    /// <summary>
    /// Number of ghost agents put on eyeShooter's avoid list, capped at 3.
    /// </summary>
    int eyesAdded;

    public Agent skullEyeLeft;
    public Agent skullEyeRight;

    #region PROPERTIES
    public Vector2 POS
    {
        get => transform.position;
        set => transform.position = value;
    }

    public float ROT
    {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    public Vector2 LOCPOS
    {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }

    public float LOCROT
    {
        get => transform.localRotation.eulerAngles.z;
        set => transform.localRotation = Quaternion.Euler(0, 0, value);
    }

    public bool DEAD => dead;
    public Agent AGENT => agent;
    #endregion

    void Awake()
    {
        agent = GetComponent<Agent>();
        dsine = new DoubleSine();

        agent.onHurt += OnHurt;
        startpos = POS;
        shootTimer = 1.5f;
        // The boss agent is made immortal here; the end of the fight is detected instead in OnHurt
        // by HP dropping below 1.
        agent.SetImmortal(true);
    }

    void Start()
    {
        foreach (var tentacle in GetComponentsInChildren<Tentacle>())
            tentacles.Add(tentacle);
    }

    void OnHurt(Agent subject)
    {
        if (agent.HP < 1)
        {
            // Clearing the handler makes the death sequence run only once even if more hits land.
            agent.onHurt = null;
            SFXBrain.Play("sfx/Friendemies/grannyBoss/death", this);
            dead = true;


            ColorScheme.Black();
            // Near-freeze slow motion; FixedUpdate then eases timeScale back toward 1 by 2.5% of
            // the gap per fixed step.
            Time.timeScale = 0.075f;

            upperTeethRow.movement = new Vector2(3, 0.75f);
            upperTeethRow.moveSpeed = 100;

            // Every live bullet is moved to God.NOWHERE and killed, clearing the screen for the
            // death animation.
            foreach (var bullet in FindObjectsOfType<Bullet>())
            {
                bullet.POS = God.NOWHERE;
                bullet.Die();
            }

            Destroy(healthBar.gameObject);
            Achievements.Unlock("beatFinalBoss");
            GameStats.SaveStats();
            DeathScreen.SubmitScore();

            GameProgression.SAFE_TO_LEAVE = true;
        }
    }

    void Update()
    {
        if (GameSettings.PAUSED)
            return;

        if (dead)
        {
            SpawnDeathParticles();

            foreach (var tentacle in tentacles)
                tentacle.Stretch(POS + Uhh.RandomVector(0, 20), Random.Range(0f, 1f));

            // Same bob as the living state, around a drifting startpos: its downward speed is
            // deathFallSpeed, which grows by deltaTime each frame and so equals the seconds since
            // death. Its sideways speed is 4.5 × sin(sine2).
            POS = Vector2.Lerp(POS, startpos + dsine.Dir(0) * (1 + Mathf.Sin(dsine.sine1)) * 5, 0.05f);
            startpos += (Vector2.down * deathFallSpeed + (Vector2.right * Mathf.Sin(dsine.sine2)) * 4.5f) * Time.deltaTime;
            dsine.Update(Time.deltaTime * 1);
            deathFallSpeed += Time.deltaTime;
            return;
        }

        // Moves 5% of the way per frame toward dsine.Dir(0) scaled by 5 × (1 + sin(sine1)), which
        // ranges from 0 to 10.
        POS = Vector2.Lerp(POS, startpos + dsine.Dir(0) * (1 + Mathf.Sin(dsine.sine1)) * 5, 0.05f);

        // Sine speed rises as health falls: at full health the ratio 1 gives 0.1, and at zero
        // health it gives 1.1.
        float hpMod = 1.1f - (agent.HP / agent.MAX_HP);
        dsine.Update(Time.deltaTime * hpMod);

        UpdateCrying();
        UpdateEyeShooting();
    }

    void FixedUpdate()
    {
        Time.timeScale = Mathf.Lerp(Time.timeScale, 1, 0.025f);
    }

    void SpawnDeathParticles()
    {
        // Fires a burst after a random 0.01–0.1 s wait, each at a random point near the body and
        // with a random camera shake.
        deathParticleTimer -= Time.deltaTime;
        if (deathParticleTimer < 0)
        {
            CameraBrain.Shake(Random.Range(0, 1f));
            deathParticleTimer = Random.Range(0.01f, 0.1f);
            Vector2 pos = POS + Uhh.RandomVector(0, 15) + Vector2.up * Random.Range(-1f, 1f) * 10;
            ParticleBrain.Blood(pos, Uhh.RandomVector(20, 30), ColorScheme.WHITE);
            ParticleBrain.BossBlood(pos, Uhh.RandomVector(20, 30), ColorScheme.WHITE);
            ParticleBrain.CoinBling(pos, Uhh.RandomVector(20, 30), ColorScheme.WHITE);
            ParticleBrain.BossSkull(pos, Uhh.RandomVector(0.2f, 3), ColorScheme.WHITE);
        }
    }

    void ShootKnife()
    {
        // No more than 7 knives are launched over the whole fight; after that, threshold crossings
        // in Hurt spawn nothing.
        if (knivesSpawned < 7)
        {
            int knifeID = Random.Range(0, knifePrefabs.Count);
            God.SpawnAgent(knifePrefabs[knifeID], knifeSpawnPoint.position).RESOLVER.VEL = Vector2.down * 50 + Uhh.RandomVector(10, 15);
            knivesSpawned++;
            SFXBrain.Play("sfx/Friendemies/grannyBoss/shootsword", this);
            vel += Vector2.up;
            CameraBrain.Shake(0.25f);
        }
    }

    public Transform GetFreeEyeSocket(int index)
    {
        // Indices 0, 1 and 2 map to the left, center and right sockets; any other index falls back
        // to the boss's own transform.
        if (index == 0) return leftEye;
        if (index == 1) return centerEye;
        if (index == 2) return rightEye;

        return transform;
    }

    void UpdateEyeShooting()
    {
        if (God.AllIkksAreDead()) return;

        // Nothing fires until the boss has been damaged. Both flags are read before the countdown:
        // anticipating covers the last 0.25 s, and once shooting the timer stops until a shot
        // resets it.
        if (agent.HP < agent.MAX_HP)
        {
            bool anticipating = shootTimer < 0.25f;
            bool shooting = shootTimer < 0;
            if (!shooting) shootTimer -= Time.deltaTime;

            for (int i = 0; i < God.KEY_GHOSTS.Count; i++)
            {
                // At most 3 ghost agents are added in total, and no agent is added twice.
                if (eyesAdded < 3 && !eyeShooter.avoidList.Contains(God.KEY_GHOSTS[i].agent))
                {
                    eyeShooter.avoidList.Add(God.KEY_GHOSTS[i].agent);
                    eyesAdded++;
                }
            }

            // i only limits the attempts to the ghost count, while shootID picks the ghost. The
            // loop acts on the first ghost able to shoot and then breaks, so at most one shot is
            // fired per frame. If no ghost can shoot, the timer stays negative and the shot waits.
            for (int i = 0; i < God.KEY_GHOSTS.Count; i++)
            {
                int ghostIndex = shootID % God.KEY_GHOSTS.Count;

                if (!God.KEY_GHOSTS[ghostIndex].CAN_SHOOT)
                {
                    shootID++;
                    continue;
                }

                if (shooting)
                {
                    float hpFraction = (agent.HP / agent.MAX_HP);

                    Vector2 shootpos = God.KEY_GHOSTS[ghostIndex].POS;
                    Vector2 shootvel = God.KEY_GHOSTS[ghostIndex].AIM;
                    shootvel = Uhh.RotatedVector(shootvel, Random.Range(-1f, 1f) * 10);

                    eyeShooter.Shoot(God.KEY_GHOSTS[ghostIndex].agent, shootpos + shootvel * 3, shootvel);
                    SFXBrain.Play("sfx/Friendemies/grannyBoss/bigeyeshoot", God.KEY_GHOSTS[ghostIndex].agent);
                    God.KEY_GHOSTS[ghostIndex].Squish(0);
                    // The next delay follows remaining health: full health gives 3.75 s, and half
                    // health gives 0.25 + 0.5 × 3.5 = 2 s.
                    shootTimer = Mathf.Lerp(shootDelayMin, shootDelayMax, hpFraction);
                    shootID++;
                }

                if (anticipating)
                    God.KEY_GHOSTS[ghostIndex].DilatePupil(0.5f);
                break;
            }
        }
    }

    float cryTimer;
    int cryIndex;
    /// <summary>
    /// Every 0.75 s drops one tear straight down at speed 25, alternating between the skull eyes.
    /// cryTimer starts at 0, so the first tear falls on the first frame, from the right eye,
    /// because cryIndex flips from 0 to 1.
    /// </summary>
    void UpdateCrying()
    {
        cryTimer -= Time.deltaTime;
        if (cryTimer < 0)
        {
            cryTimer = 0.75f;
            cryIndex = 1 - cryIndex;

            Vector2 shootvel = Vector2.down * 25;
            Vector2 offset = Vector2.down * 0;

            if (cryIndex == 0) tearShooter.Shoot(skullEyeLeft, skullEyeLeft.POS + offset, shootvel);
            if (cryIndex == 1) tearShooter.Shoot(skullEyeRight, skullEyeRight.POS + offset, shootvel);
        }
    }

    public void Hurt(Agent caller, float dmg)
    {
        // Tentacles stretch by the damage amount before the damage is applied.
        foreach (var tentacle in tentacles)
            tentacle.Stretch(POS, dmg);

        agent.Hurt(caller, dmg);

        print("hurt boss " + dmg + " dmg");

        // This is checked after the damage is applied, so one hit launches at most one knife and
        // lowers the threshold only once, even if health fell past several thresholds.
        if (agent.HP / agent.MAX_HP < knifeSpawnValue)
        {
            ShootKnife();
            knifeSpawnValue *= 0.85f;
        }

        SFXBrain.Play("sfx/Friendemies/grannyBoss/skulleyehurt", this);
        upperTeethRow.vel += Vector2.up * 5;
    }
    public void ShotInEye(Agent caller)
    {
        // Ignored after death. A live eye hit deals 42 through Hurt, so the teeth get 5 + 15 = 20
        // upward velocity in total.
        if (DEAD) return;

        Hurt(caller, 42f);
        CameraBrain.Shake(0.25f);
        SFXBrain.Play("sfx/Friendemies/grannyBoss/hurtEye", this);
        upperTeethRow.vel += Vector2.up * 15;
    }
}
