/*
 * Runs a robot boss fight that starts once a player exists, no level overlay delay is active and
 * the boss is on screen; the private engaged flag is only ever set to true here, so the fight does
 * not disengage. While engaged, camera zoom follows remaining health, and a repeating timer either
 * pushes an enemy in a dome out of a free child hatch or, every third tick, exposes a dome holding
 * a brain for six seconds. FilledDome builds the dome and its occupant, and Spawn then seats the
 * dome's agent in a random empty hatch. After the brain's hatch has hidden, UpdateBrains destroys
 * the dome and its contents so a new brain can be shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotBossHandler : MonoBehaviour
{
    private bool engaged;
    public GameObject domePrefab;
    public GameObject brainPrefab;
    public GameObject bat;

    private Agent agent;

    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    private bool ENGAGED {
        get { return engaged; }
    }
    private float HealthValue() {
        return agent.HP / agent.MAX_HP;
    }
    public Agent AGENT {
        get { return agent; }
    }
    private bool HAS_BRAINS {
        get { return brainHatch != null; }
    }

    int zoomlevel = 18;

    int spawnCounter;
    float spawnTimer;

    RobotBossHatch brainHatch;
    RobotBossBrain brain;
    float brainExposure;

    private void Start() {
        agent = GetComponent<Agent>();
        brain = Instantiate(brainPrefab, God.NOWHERE, Quaternion.identity).GetComponent<RobotBossBrain>();
        agent.onDeath += OnDeath;
        foreach (var hatch in GetComponentsInChildren<RobotBossHatch>()) {
            hatches.Add(hatch);
        }
    }
    SFXCell ambience;
    private void Update() {
        if (God.IKKS.Count > 0 && !CurrentLevel.DELAY_OVERLAY && !ENGAGED && agent.ONSCREEN) {
            engaged = true;
        }
        if (ambience == null) {
            ambience = SFXBrain.Play("sfx/Friendemies/botBoss/ambience", this);
        } else {
            ambience.POS = POS;
        }
        if (ENGAGED) {
            // Zoom runs from 14 at zero health to 22 at full health.
            CurrentLevel.ZOOMLEVEL = 14 + Mathf.RoundToInt(HealthValue()*8);
            UpdateBrains();
            spawnTimer -= Time.deltaTime;
            // isExposed is sampled before this frame's countdown, so the frame on which exposure
            // runs out still counts as exposed for the spawn decision below.
            bool isExposed = brainExposure > 0;
            if (isExposed) {
                brainExposure -= Time.deltaTime;
                if (brainExposure <= 0) {
                    HideBrains();
                }
            }
            // Each tick resets the timer to 4 × the health fraction plus 0.1 to 1 s, so at full
            // health ticks come every 4.1 to 5 s. When the counter is a multiple of 3 and no brain
            // is exposed, the brain is shown. Otherwise the tick spawns a random entry of enemies
            // in a dome with break timer 12, and is skipped while 30 or more enemies exist.
            if (spawnTimer < 0) {
                spawnTimer = 4 * (agent.HP / AGENT.MAX_HP) + Random.Range(0.1f,1);
                spawnCounter++;
                if (spawnCounter%3==0 && !isExposed) {
                    ShowBrains();
                    brainExposure = 6;
                } else {
                    if (God.ENEMIES.Count < 30) {
                        int i = Random.Range(0,enemies.Count);
                        Spawn(FilledDome(enemies[i],12),true);
                    }
                }
            } 
        }
    }

    private void OnDeath() {
        if (ambience != null) {
            ambience.Stop();
        }
    }

    /// <summary>
    /// Once the brain hatch has been hiding for more than 0.35 s, destroys the agent inside its
    /// dome, then the dome itself, and clears brainHatch, which lets ShowBrains spawn a new brain
    /// later.
    /// </summary>
    private void UpdateBrains() {
        if (HAS_BRAINS) {
            if (brainHatch.WELL_HIDDEN) {
                var dome = brainHatch.subject.GetComponent<RobotBossDome>();
                if (dome != null) {
                    Destroy(dome.subject.gameObject);
                }
                Destroy(brainHatch.subject.gameObject);
                brainHatch = null;
            }
        }
    }

    /// <summary>
    /// Only retracts the hatch; removal of the brain is left to UpdateBrains.
    /// </summary>
    private void HideBrains() {
        if (HAS_BRAINS) {
            brainHatch.Hide();
            SFXBrain.Play("sfx/Friendemies/botBoss/BrainIn",this);
        }
    }

    /// <summary>
    /// brainHatch stays null when Spawn finds no empty hatch, so the pop-out sound plays only when
    /// a dome was seated.
    /// </summary>
    private void ShowBrains() {
        if (HAS_BRAINS) {
            print("trying to show brain twice !!!");
            return;
        }
        brainHatch = Spawn(FilledDome(brainPrefab, 666), true);
        if (HAS_BRAINS) {
            SFXBrain.Play("sfx/Friendemies/botBoss/popOut",this);
        }
    }

    /// <summary>
    /// Creates the prefab off screen at God.NOWHERE with its resolver disabled and stunned, and
    /// returns its agent.
    /// </summary>
    private Agent Spawned(GameObject prefab) {
        var spawned = Instantiate(prefab,God.NOWHERE, Quaternion.identity).GetComponent<Agent>();
        spawned.RESOLVER.DISABLED = true;
        spawned.STUNNED = true;
        return spawned;
    }
    /// <summary>
    /// Returns null when no child hatch is empty. Otherwise it creates a dome with the given break
    /// timer (12 for enemies, 666 for the brain), flags it as holding a brain when the prefab has a
    /// RobotBossBrain, puts a fresh instance of the prefab inside, and returns the dome's agent;
    /// both objects wait at God.NOWHERE until Spawn positions them.
    /// </summary>
    private Agent FilledDome(GameObject prefab, float timer) {
        List<RobotBossHatch> usables = new List<RobotBossHatch>();
        int free = 0;
        foreach (var hatch in GetComponentsInChildren<RobotBossHatch>()) {
            if (hatch.EMPTY) {
                free++;
            }
        }
        if (free > 0) {
            var dome = Instantiate(domePrefab,God.NOWHERE, Quaternion.identity).GetComponent<RobotBossDome>();
            dome.breakTimer = timer;
            
            if (prefab.GetComponent<RobotBossBrain>()) {
                dome.containsBrain = true;
            }
            var subject = Instantiate(prefab, God.NOWHERE, Quaternion.identity).GetComponent<Agent>();
            dome.PutSubjectInMe(subject);

            return dome.agent;
        }
        return null;
    }
    /// <summary>
    /// Scans hatches from a random start index and wraps around, e.g. with 4 hatches and r = 2 the
    /// order is 2, 3, 0, 1. The subject is placed one DIRECTION behind the chosen hatch, aligned
    /// with it and parented to it, and Show then pushes it outward. Returns null if no hatch is
    /// empty.
    /// </summary>
    private RobotBossHatch Spawn(Agent subject, bool dome) {
        List<RobotBossHatch> usables = new List<RobotBossHatch>();
        
        foreach (var hatch in GetComponentsInChildren<RobotBossHatch>()) {
            usables.Add(hatch);
        }

        if (usables.Count == 0) {
            return null;
        }

        int r = Random.Range(0,usables.Count);
        for (int i = 0; i < usables.Count; i++) {
            int j = (i+r)%usables.Count;
            if (usables[j].EMPTY) {
                Vector2 pos = usables[j].transform.position;
                pos -= usables[j].DIRECTION;
                subject.POS = pos;
                subject.ROT = usables[j].ROT;
                subject.transform.SetParent(usables[j].transform);
                usables[j].subject = subject;
                usables[j].holdingDome = dome;
                usables[j].Show();
                return usables[j];
            }
        }
        return null;
    }

    public List<GameObject> enemies = new List<GameObject>();

    List<RobotBossHatch> hatches = new List<RobotBossHatch>();
}
