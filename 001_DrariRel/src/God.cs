/*
 * Keeps one persistent game-wide object that tracks the scene's player agents (ikks), enemies and
 * all agents in lists and exposes them through static accessors. It also answers nearest-agent
 * queries with optional filters. Awake keeps the first instance across scene loads and destroys
 * any later copies. Every scene load runs NewLevel, which clears the lists and refills them from
 * the Ikk and Enemy components found in the scene. FixedUpdate rebuilds a grid of enemy buckets at
 * most once per rendered frame, and ClosestEnemy searches that grid for short ranges. Static
 * helpers also cover input, pausing, spawning, scene teardown and an area attack.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Rewired;
using FMOD.Studio;
using System;

public class God : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. SOLIDMASK, PLATFORMMASK, the list getters and HASMENU check it for
    /// null, while AGENTMASK, WATERMASK, LIGHTABLE, COMBO and the input helpers read it directly
    /// and assume Awake has run.
    /// </summary>
    public static God inst;
    /// <summary>
    /// Player agents; NewLevel also puts each of them into agents, and RemovePlayer takes them out
    /// of both lists.
    /// </summary>
    public List<Agent> ikks = new List<Agent>();
    public List<Agent> enemies = new List<Agent>();
    public List<Agent> agents = new List<Agent>();
    public LayerMask solidmask, platformmask, agentmask, watermask, lightable;
    public List<KeyGhost> keyGhosts = new List<KeyGhost>();
    /// <summary>
    /// Holds Time.frameCount of the last bucket sort, so several FixedUpdates in one frame sort
    /// only once.
    /// </summary>
    private int lastSortingFrame = 0;
    /// <summary>
    /// Edge length of a grid bucket in world units; buckets are centred on multiples of it.
    /// </summary>
    private const float SORT_RADIUS = 4;
    /// <summary>
    /// Maps bucket coordinates to the enemies inside them, rebuilt by Sort; it reflects positions
    /// at the last sort, not live ones.
    /// </summary>
    private Dictionary<Vector2Int, List<Agent>> sortedEnemies = new Dictionary<Vector2Int,List<Agent>>();

    /// <summary>
    /// Rewired players for control ids 0 to 4, fetched once in Awake.
    /// </summary>
    private Player[] inputHandlers;
    private CurrentLevel level;
    private ComboBrain combo;
    private ComboTimerGUI comboGUI;

    /// <summary>
    /// Parking spot at (9999, 9999) for agents taken out of play. IsNowhere accepts anything within
    /// 10 units (squared distance under 100), but IsSomewhere needs more than 100 units, so a point
    /// 50 units away is neither.
    /// </summary>
    public static Vector2 NOWHERE { get { return Vector2.one * 9999f; } }
    public static bool IsNowhere(Agent a) { return IsNowhere(a.POS); }
    public static bool IsNowhere(Vector2 p) { return (p - NOWHERE).sqrMagnitude < 100; }
    public static bool IsSomewhere(Vector2 pos) { return (NOWHERE - pos).magnitude > 100; }

    /// <summary>
    /// Returns an empty mask when no instance exists yet.
    /// </summary>
    public static LayerMask SOLIDMASK {  get { if (inst == null) return 0; return inst.solidmask; } }

    public static LayerMask PLATFORMMASK { get {  if (inst == null) return 0; return inst.platformmask;  } }
    
    public static LayerMask AGENTMASK { get { return inst.agentmask; } }
    
    public static LayerMask WATERMASK { get { return inst.watermask; } }

    public static LayerMask LIGHTABLE { get {  return inst.lightable; } }
    
    public static List<Agent> IKKS { get {
        if ((inst == null) || inst.ikks == null) return null;
        return inst.ikks;
        } }

    public static bool HaveIkks() { return IKKS.Count > 0; }

    /// <summary>
    /// An empty list counts as not dead, so a scene without players never reports all players dead.
    /// </summary>
    public static bool AllIkksAreDead() {
        if(IKKS.Count == 0)
            return false;

        for(int i = 0; i < IKKS.Count; i++) {
            if(!IKKS[i].IKK.dead)
                return false;
        }

        return true;
    }

    public static List<Agent> ENEMIES { get {
        if ((inst == null) || inst.enemies == null) return null;
        return inst.enemies;
        } }

    public static List<KeyGhost> KEY_GHOSTS { get {
        if ((inst == null) || inst.keyGhosts == null) return null;
        return inst.keyGhosts;
        } }

    public static List<Agent> AGENTS { get {
        if ((inst == null) || inst.agents == null) return null;
        return inst.agents;
        } }

    /// <summary>
    /// Only logs the text and duration to the console.
    /// </summary>
    public static void ShowPopupMessage(string text, float duration=2) {
        Debug.LogFormat("Popup message ({0}s): {1}", duration, text);
    }

    /// <summary>
    /// Linear search by controlid; the first match wins, null if none.
    /// </summary>
    public static Ikk GetIkkWithId(int id) {
        for(int i = 0; i < IKKS.Count; i++) {
            if(IKKS[i].IKK.controlid == id)
                return IKKS[i].IKK;
        }

        return null;
    }

    /// <summary>
    /// Does nothing unless the agent is in the player list; otherwise removes it from both player
    /// and agent lists before destroying its object.
    /// </summary>
    public static void RemovePlayer(Ikk ikk) {
        if(IKKS.Contains(ikk.agent)) {
            IKKS.Remove(ikk.agent);
            AGENTS.Remove(ikk.agent);
            Destroy(ikk.gameObject);
        }
    }

    public static bool HasPlayer(int id) {
        for(int i = 0; i < IKKS.Count; i++) {
            if(IKKS[i].IKK.controlid == id)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True only when there is at least one player and every player is a droplet, snakefood or
    /// dead; a single player in none of those states makes it false.
    /// </summary>
    public static bool PlayersDowned() {
        if(IKKS.Count == 0)
            return false;
        
        bool everyoneDowned = true;

        for(int i = 0; i < IKKS.Count; i++) {
            if(!IKKS[i].IKK.DROPLET && !IKKS[i].SNAKEFOOD && !IKKS[i].IKK.dead)
                everyoneDowned = false;
        }

        return everyoneDowned;
    }

    #region Player getters

    /// <summary>
    /// id indexes the five Rewired players, so it must be 0 to 4. ButtonPressed reads the held
    /// state, ButtonOnDown only the frame the press began.
    /// </summary>
    public static bool ButtonPressed(int id, string button) {
        return inst.inputHandlers[id].GetButton(button);
    }

    public static bool ButtonOnDown(int id, string button) {
        return inst.inputHandlers[id].GetButtonDown(button);
    }

    public static Vector2 InputDir(int id) {
        // Reads the "hori" and "vert" axes as one 2D vector.
        return inst.inputHandlers[id].GetAxis2D("hori", "vert");
    }

    #endregion
    
    public static ComboBrain COMBO {  get { return inst.combo; } }

    /// <summary>
    /// Keeps the string in rich_presence_hook and forwards it to the platform with no extra
    /// arguments.
    /// </summary>
    public static void SetRichPresence(string s) {
        inst.rich_presence_hook = s;
        DrariRel.Platform.Social.SetRichPresence(s, Array.Empty<string>());
    }

    /// <summary>
    /// Only the first instance initialises: it persists across loads, hooks sceneLoaded, caches
    /// input players, finds its level, combo and combo GUI components, builds the shared dummy
    /// agent and creates the pause snapshot. Every later copy destroys itself.
    /// </summary>
    void Awake() {
        if (inst == null) {
            inst = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += this.OnSceneLoaded;

            inputHandlers = new Player[5];
            for(int i = 0; i < 5; i++) {
                inputHandlers[i] = ReInput.players.GetPlayer(i);
            }

            level = GetComponent<CurrentLevel>();
            combo = GetComponentInChildren<ComboBrain>();
            comboGUI = GetComponentInChildren<ComboTimerGUI>();

            var dummyObject = new GameObject("dummyAgent");
            dummyObject.AddComponent<Anim>();
            dummyAgent = dummyObject.AddComponent<Agent>();

            // The dummy gets a single idle frame and lives under this object, so it persists with
            // it.
            dummyAgent.ANIM.idleframes = 1;
            dummyObject.transform.SetParent(transform);
            pauseSnapshot = FMODUnity.RuntimeManager.CreateInstance("snapshot:/Pause");
            return;
        }
        Destroy (gameObject);
    }

    /// <summary>
    /// Moves and returns the one shared dummy, so each call relocates the agent any earlier caller
    /// holds.
    /// </summary>
    public static Agent GetDummy(Vector2 pos) {
        inst.dummyAgent.POS = pos;
        return inst.dummyAgent;
    }

	/// <summary>
	/// Runs for every load, additive ones included, wiping and rebuilding the agent lists each
	/// time.
	/// </summary>
	void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        NewLevel();
    }

    /// <summary>
    /// The pause snapshot plus a flag, so it is started once on entering the paused menu and
    /// stopped once on leaving.
    /// </summary>
    EventInstance pauseSnapshot;
    private bool firedPauseSnapshot = false;

    void Update() {
        // Set on every Update, so HASMENU stays false until this object's first Update.
        hasMenu = true;

        // The underwater audio parameter follows the first player only, and is 0 when there are
        // none.
        if(ikks.Count > 0) {
            if(ikks[0].RESOLVER.InWATER) {
                SFXBrain.SetGlobalParam("inWater", 1);
            }
            else {
                SFXBrain.SetGlobalParam("inWater", 0);
            }
        }
        else {
            SFXBrain.SetGlobalParam("inWater", 0);
        }
            
		// Starts the snapshot at intensity 100 when paused inside a menu; once either condition
		// ends it drops to 0 and stops with fade-out.
		if (GameSettings.PAUSED && GameSettings.IN_MENU) {
			if (!firedPauseSnapshot) {
				pauseSnapshot.setParameterByName("Intensity", 100);
                pauseSnapshot.start();
				firedPauseSnapshot = true;
			}
		}
        else if (firedPauseSnapshot) {
            pauseSnapshot.setParameterByName("Intensity", 0);
            pauseSnapshot.stop(STOP_MODE.ALLOWFADEOUT);
            firedPauseSnapshot = false;
        }
    }

    void FixedUpdate() {
        if (Time.frameCount != lastSortingFrame) { //sort enemies by bucket only once
            lastSortingFrame = Time.frameCount;
            // Sorting here keeps the grid fresh for the ClosestEnemy calls made from FixedUpdate
            // code.
            Sort(enemies, sortedEnemies);
        }
    }

    /// <summary>
    /// Forces timeScale to exactly 0 or 1, overriding any other value set elsewhere.
    /// </summary>
    public static void SetPaused(bool value) {
        GameSettings.GAMEPAUSED = value;
        if (GameSettings.GAMEPAUSED) {
            Time.timeScale = 0;
        }
        else {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Call before loading another scene. Players are kept alive across the load, parked at NOWHERE
    /// and marked SNAKEFOOD; gear with no owner is destroyed. NewLevel then picks the carried-over
    /// players up again through FindObjectsOfType.
    /// </summary>
    public static void PrepareForSceneChange() {
        Spawner.SaveUnlockProgression();
        SFXBrain.FreeUpCells();

        for (int i = 0; i < IKKS.Count; i++) {
            DontDestroyOnLoad(IKKS[i].gameObject);
            IKKS[i].POS = NOWHERE;
            IKKS[i].SNAKEFOOD = true;
        }
        ParticleBrain.PutParticlesInContainer();

        var gears = FindObjectsOfType<IkkGear>();
        for(int i = 0; i < gears.Length; i++) {
            if(!gears[i].HAS_OWNER)
                Destroy(gears[i].gameObject);
        }
    }

    /// <summary>
    /// Unpauses and resets per-scene state, then rebuilds every list from the objects now loaded.
    /// sortedEnemies is emptied so no bucket from the old scene survives until the next sort.
    /// </summary>
    void NewLevel() {
        SetPaused(false);
        PlayerDeathBrain.ResetDeath();

        comboGUI.NewScene();
        level.NewLevel();
        
        ikks.Clear();
        enemies.Clear();
        agents.Clear();
        sortedEnemies.Clear();

        foreach (var ikkInScene in FindObjectsOfType<Ikk>()) {
            ikks.Add(ikkInScene.agent);
            agents.Add(ikkInScene.agent);
            Spawner.GUI(ikkInScene);
        }

        foreach (var enemyInScene in FindObjectsOfType<Enemy>()) {
            enemies.Add(enemyInScene.agent);
            agents.Add(enemyInScene.agent);
        }
        
        ParticleBrain.CleanUp();
        SFXBrain.NewLevel();

        ScoreSaver.Reset();
    }

    /// <summary>
    /// Drops null entries, then destroys and unlists every agent not marked SNAKEFOOD, except gear
    /// that has an owner. Finally it calls Die on each player. After each RemoveAt, i-- keeps the
    /// index on the item that shifted into the gap.
    /// </summary>
    public static void CleanUp() {
        Skriva.Reset();

        if (AGENTS == null) return;

        for (int i = 0; i < AGENTS.Count; i++) {
            if (AGENTS[i] == null) {
                AGENTS.RemoveAt(i);
                i--;
            }
            else if (!AGENTS[i].SNAKEFOOD) {
                if (!AGENTS[i].IsGEAR || !AGENTS[i].GEAR.HAS_OWNER) {
                    Destroy(AGENTS[i].gameObject);
                    AGENTS.RemoveAt(i);
                    i--;
                }
            }
        }

        for (int i = 0; i < IKKS.Count; i++) {
            IKKS[i].Die();
        }
    }

    #region Spawn

    /// <summary>
    /// The new agent starts parked at NOWHERE, out of play.
    /// </summary>
    public static Agent SpawnAgent(GameObject prefab) {
        return SpawnAgent(prefab, NOWHERE);
    }

    /// <summary>
    /// Returns null for a null prefab or one without an Agent on its root. Of the lists, only
    /// ENEMIES is updated here, and a given enemy is added only once; players just get their GUI.
    /// </summary>
    public static Agent SpawnAgent(GameObject prefab, Vector2 pos) {
        if (prefab == null) {
            return null;
        }
        var spawned = Instantiate(prefab, pos, Quaternion.identity).GetComponent<Agent>();
        if (spawned == null) {
            print("uhh, spawning non-agent: " + prefab.name);
            return null;
        }
        if (spawned.IsIKK) {
            Spawner.GUI(spawned.IKK);
        }
		if (spawned.IsENEMY  &&  !ENEMIES.Contains(spawned)) {
			ENEMIES.Add(spawned);
		}
        return spawned;
    }

    #endregion
    #region Agent filters

    /// <summary>
    /// Filters passed as reqs to the Closest queries: each gets (subject, caller) and a candidate
    /// must pass all of them. Holding them in static fields means passing one does not create a new
    /// delegate per call.
    /// </summary>
    public static Func<Agent, Agent, bool> NotStunned      = _NotStunned;
    public static Func<Agent, Agent, bool> Avoidigle       = _Avoidigle;
    public static Func<Agent, Agent, bool> Grounded        = _Grounded;
    public static Func<Agent, Agent, bool> NotGrounded     = _NotGrounded;
    public static Func<Agent, Agent, bool> IsMoving        = _IsMoving;
    public static Func<Agent, Agent, bool> NotCollectible  = _NotCollectible;
    public static Func<Agent, Agent, bool> DashTarget      = _DashTarget;
    public static Func<Agent, Agent, bool> GetsCollectibles= _GetsCollectibles;
    public static Func<Agent, Agent, bool> GoodIkk         = _GoodIkk;
    public static Func<Agent, Agent, bool> Controllable    = _Controllable;
    public static Func<Agent, Agent, bool> Seeable         = _Seeable;
    public static Func<Agent, Agent, bool> InSight         = _InSight;
    public static Func<Agent, Agent, bool> IsAhead         = _IsAhead;
    public static Func<Agent, Agent, bool> IsBelow         = _IsBelow;
    public static Func<Agent, Agent, bool> IsAbove         = _IsAbove;
    public static Func<Agent, Agent, bool> OnScreen        = _OnScreen;

    static bool _NotStunned(Agent subject, Agent caller)    { return !subject.STUNNED; }
    static bool _Avoidigle(Agent subject, Agent caller)     { return subject.avoidigle; }
    static bool _Grounded(Agent subject, Agent caller)      { return subject.RESOLVER.GROUNDED; }
    static bool _NotGrounded(Agent subject, Agent caller)   { return !subject.RESOLVER.GROUNDED; }
    static bool _IsMoving(Agent subject, Agent caller)      { return subject.RESOLVER.IS_MOVING; }
    static bool _NotCollectible(Agent subject, Agent caller){ return !subject.COLLECTABLE; }
    static bool _DashTarget(Agent subject, Agent caller)    { return subject.IsENEMY && subject.ENEMY.dropCoins; }
    static bool _GetsCollectibles(Agent subject, Agent caller)    { return subject.getsCollectibles; }
    static bool _GoodIkk(Agent subject, Agent caller)       { return NotStunned(subject, caller) && Controllable(subject, caller); }
    static bool _Controllable(Agent subject, Agent caller)  { return subject.IsIKK && subject.IKK.CONTROLLABLE; }
    static bool _Seeable(Agent subject, Agent caller)       { return subject.IsIKK && subject.IKK.SEEABLE; }
    /// <summary>
    /// Parked agents are never in sight. Otherwise any solid collider on the segment from caller to
    /// subject blocks the view.
    /// </summary>
    static bool _InSight(Agent subject, Agent caller) {
        if (IsNowhere(subject)) return false;
        var delta = subject.POS - caller.POS;
        return !Physics2D.Raycast(caller.POS, delta.normalized, delta.magnitude, SOLIDMASK);
    }
    /// <summary>
    /// Positive when the offset points the same way as caller.ANIM.ROT.Perp().
    /// </summary>
    static bool _IsAhead(Agent subject, Agent caller) {
        var delta = subject.POS - caller.POS;
        return Vector2.Dot(caller.ANIM.ROT.Perp(), delta) > 0;
    }
    /// <summary>
    /// With a unit-length gravity vector, below means within about 18 degrees of the gravity
    /// direction (cos 18° ≈ 0.95), while above means more than 120 degrees from it (cos 120° =
    /// -0.5).
    /// </summary>
    static bool _IsBelow(Agent subject, Agent caller) {
        var delta = subject.POS - caller.POS;
        return Vector2.Dot(delta.normalized, caller.RESOLVER.gravity) > 0.95f;
    }
    static bool _IsAbove(Agent subject, Agent caller) {
        var delta = subject.POS - caller.POS;
        return Vector2.Dot(delta.normalized, caller.RESOLVER.gravity) < -0.5f; 
    }
    static bool _OnScreen(Agent subject, Agent caller) { return !subject.OFFSCREEN; }


    #endregion
    #region Closest
    public static Agent ClosestIkk(Agent caller, float maxdist, params Func<Agent, Agent, bool>[] reqs) { return Closest(IKKS, caller, maxdist, reqs); }
    public static Agent ClosestIkk(Vector2 pos, float maxdist) { return Closest(IKKS, pos, maxdist); }

    /// <summary>
    /// Ranges under 40 units (SORT_RADIUS * 10) search the bucket grid; longer ones scan the whole
    /// enemy list.
    /// </summary>
    public static Agent ClosestEnemy(Agent caller, float maxdist, params Func<Agent, Agent, bool>[] reqs) { 
        if (inst != null && maxdist < SORT_RADIUS * 10)
			return Closest(inst.sortedEnemies, caller, maxdist, reqs);
        else
            return Closest(ENEMIES, caller, maxdist, reqs);
    }

    public static Agent ClosestEnemy(Vector2 pos, float maxdist) {
        if (inst != null && maxdist < SORT_RADIUS * 10)
			return Closest(inst.sortedEnemies, pos, maxdist);
        else
            return Closest(ENEMIES, pos, maxdist);
	}

    public static Agent ClosestAgent(Agent caller, float maxdist, params Func<Agent, Agent, bool>[] reqs) { return Closest(AGENTS, caller, maxdist, reqs); }

    /// <summary>
    /// Walks the list backwards, removing null entries in place and skipping the caller. maxdist
    /// shrinks to each accepted distance, so a later candidate must be strictly nearer; the filters
    /// run only for candidates already in range. Example: candidates at 5 and 3 units with maxdist
    /// 10 return the one at 3. Returns null when nothing is strictly closer than maxdist.
    /// </summary>
    public static Agent Closest(List<Agent> list, Agent caller, float maxdist, params Func<Agent, Agent, bool>[] reqs) {
        int best = -1;
        Vector2 pos = caller.POS;

        for (int i = list.Count - 1; i >= 0; i--) {
            if (list[i] == null) {
                list.RemoveAt(i);
                // The best found so far sits above i and has shifted down one.
                if (best > i) best--;
                continue;
            }
            if (caller == list[i]) continue;
            Vector2 delta = list[i].POS - pos;
            float dist = delta.magnitude;
            if (dist >= maxdist) continue;

            bool meetsReqs = true;
            for (int r = 0; r < reqs.Length; r++) {
                if (!reqs[r](list[i], caller)) {
                    meetsReqs = false;
                    break;
                }
            }

            if (!meetsReqs) continue;
            maxdist = dist;
            best = i;
        }

        if (best > -1) return list[best];
        else return null;
    }

    /// <summary>
    /// Forward scan that removes nulls with i-- to recheck the shifted slot. There is no caller to
    /// exclude, so an agent exactly at pos wins with distance 0, and among equal distances the
    /// lower index is kept.
    /// </summary>
    public static Agent Closest(List<Agent> list, Vector2 pos, float maxdist) {
        int best = -1;

        for (int i = 0; i < list.Count; i++) {
            if (list[i] == null) {
                list.RemoveAt(i);
                i--;
                continue;
            }
            Vector2 delta = list[i].POS - pos;
            float dist = delta.magnitude;
            if (dist >= maxdist) continue;

            maxdist = dist;
            best = i;
        }

        if (best > -1) return list[best];
        else return null;
    }

    /// <summary>
    /// radius is how many rings of buckets around the home bucket may be searched: maxdist 10 gives
    /// ceil(2.4990) = 3 and maxdist 8 gives ceil(1.99975) = 2.
    /// </summary>
    public static Agent Closest(Dictionary<Vector2Int, List<Agent>> sorted, Agent caller, float maxdist, params Func<Agent, Agent, bool>[] reqs) {
        var pos = caller.POS;
        var bucket = bucketPosition(pos);
        int radius = Mathf.CeilToInt(maxdist / SORT_RADIUS - 0.001f);

        var bucketCenter = new Vector2(bucket.x, bucket.y) * SORT_RADIUS;
        // If the query circle, plus a 0.05 margin, fits inside the home bucket, only that bucket
        // is searched: at the bucket centre, maxdist 1.5 gives 1.55 < 2.
        if (Mathf.Abs(pos.x - bucketCenter.x) + maxdist + 0.05f < SORT_RADIUS / 2
         && Mathf.Abs(pos.y - bucketCenter.y) + maxdist + 0.05f < SORT_RADIUS / 2) {
            radius = 0;
        }

        Agent best = null;

        // Ring r visits only the border cells of the (2r+1)-square. foundSomething is taken before
        // the ring, so after the first hit one more ring is still scanned for something nearer,
        // and then the loop stops.
        for (int r = 0; r <= radius; r++) {
            bool foundSomething = best != null;            
            for (int i = -r; i <= r; i++) {
                for (int j = -r; j <= r; j++) {
                    if (i == -r || i == r || j == -r || j == r) {
                        Vector2Int currentBucket = bucket + new Vector2Int(i, j);
                        // Skips a cell when Uhh.DistanceToSquare, using half-size SORT_RADIUS/2 +
                        // 0.05, puts it beyond the current best distance; as maxdist shrinks, more
                        // cells are skipped.
                        if (Uhh.DistanceToSquare(pos, new Vector2(currentBucket.x, currentBucket.y) * SORT_RADIUS, SORT_RADIUS / 2 + 0.05f) > maxdist)
                            continue;
						if (!sorted.TryGetValue(currentBucket, out var list))
							continue;

						for (int l = 0; l < list.Count; l++) {
                            // Nulls are only skipped here; Sort rebuilds the buckets from the
                            // enemy list each frame.
                            if (list[l] == null) continue;
                            if (caller == list[l]) continue;
                            Vector2 delta = list[l].POS - pos;
                            float dist = delta.magnitude;
                            if (dist >= maxdist) continue;

                            bool meetsReqs = true;
                            for (int q = 0; q < reqs.Length; q++) {
                                if (!reqs[q](list[l], caller)) {
                                    meetsReqs = false;
                                    break;
                                }
                            }

                            if (!meetsReqs) continue;
                            maxdist = dist;
                            best = list[l];
                        }
                    }
                }
            }
            if (foundSomething)
                break;
		}

		return best;
    }

    /// <summary>
    /// Same ring search with no caller to exclude and no filters.
    /// </summary>
    public static Agent Closest(Dictionary<Vector2Int, List<Agent>> sorted, Vector2 pos, float maxdist) {
        var bucket = bucketPosition(pos);
        int radius = Mathf.CeilToInt(maxdist / SORT_RADIUS - 0.001f);

        var bucketCenter = new Vector2(bucket.x, bucket.y) * SORT_RADIUS;
        if (Mathf.Abs(pos.x - bucketCenter.x) + maxdist + 0.05f < SORT_RADIUS / 2
         && Mathf.Abs(pos.y - bucketCenter.y) + maxdist + 0.05f < SORT_RADIUS / 2) {
            radius = 0;
        }

        Agent best = null;

        for (int r = 0; r <= radius; r++) {
            bool foundSomething = best != null;            
            for (int i = -r; i <= r; i++) {
                for (int j = -r; j <= r; j++) {
                    if (i == -r || i == r || j == -r || j == r) {
                        Vector2Int currentBucket = bucket + new Vector2Int(i, j);
                        if (Uhh.DistanceToSquare(pos, new Vector2(currentBucket.x, currentBucket.y) * SORT_RADIUS, SORT_RADIUS / 2 + 0.05f) > maxdist)
                            continue;
						if (!sorted.TryGetValue(currentBucket, out var list))
							continue;

						for (int l = 0; l < list.Count; l++) {
                            if (list[l] == null) continue;
                            Vector2 delta = list[l].POS - pos;
                            float dist = delta.magnitude;
                            if (dist >= maxdist) continue;

                            maxdist = dist;
                            best = list[l];
                        }
                    }

                }
            }

            if (foundSomething)
                break;
		}

		return best;
    }

    

    #endregion

    /// <summary>
    /// Empties each bucket list but keeps its key and list object for reuse, so empty buckets stay
    /// in the dictionary. Null enemies are left out.
    /// </summary>
    private static void Sort(List<Agent> list, Dictionary<Vector2Int, List<Agent>> sorted) {
        foreach (var bucket in sorted.Values) {
            bucket.Clear();
        }

        for (int i = 0; i < list.Count; i++) {
            if (list[i] == null) continue;
            var bucket = bucketPosition(list[i].POS);
            if (!sorted.ContainsKey(bucket)) {
                sorted.Add(bucket, new List<Agent>());
            }
            sorted[bucket].Add(list[i]);
        }
    }

    /// <summary>
    /// Starts as "rich_in_menu"; here only SetRichPresence writes it.
    /// </summary>
    private string rich_presence_hook = "rich_in_menu";

    /// <summary>
    /// Rounds to the nearest bucket centre: (5, -1.9) divides to (1.25, -0.475) and becomes bucket
    /// (1, 0).
    /// </summary>
    private static Vector2Int bucketPosition(Vector2 pos) {
        return new Vector2Int(Mathf.RoundToInt(pos.x / SORT_RADIUS), Mathf.RoundToInt(pos.y / SORT_RADIUS));
    }
    /// <summary>
    /// Hurts every enemy within 5 units except the caller and pushes it directly away with strength
    /// 15. The list is read fresh, so nulls are skipped rather than removed.
    /// </summary>
    public static void HurtRadius(Agent caller) {
        const float weaponRange = 5;
        var list = ENEMIES;

        for (int i = 0; i < list.Count; i++) {
            if (list[i] == null || caller == list[i]) continue;
            Vector2 delta = list[i].POS - caller.POS;
            float dist = delta.magnitude;
            if (dist >= weaponRange) continue;

            list[i].Hurt(caller);
            list[i].Push(caller.POS, delta.normalized * 15);
        }

        // Effects use the caller's colour shifted a quarter of the way toward the bullet colour.
        Color hitColor = Color.Lerp(caller.ANIM.COLOR, ColorScheme.BULLET, 0.25f);
        ParticleBrain.HurtRadius(caller.POS, weaponRange, hitColor);

        // Three coin particles start from a random angle, 120° apart with ±10° jitter, 0.5 units
        // out. The loop leaves degree a full turn on, so adding 60° places the three blood sprays
        // halfway between the coin directions, 2.5 units out.
        float degree = UnityEngine.Random.Range(0f, 360f);
        int amount = 3;
        for (int i = 0; i < amount; i++) {
            var dir = Uhh.VectorFromAngle(degree + UnityEngine.Random.Range(-1f, +1f) * 10);

            ParticleBrain.CoinBling(caller.POS + dir * weaponRange * 0.1f, dir * UnityEngine.Random.Range(15f, 25f), caller.ANIM.COLOR);

            degree += 360 / (float)amount;
        }

        degree += 180 / (float)amount;
        for (int i = 0; i < amount; i++) {
            var dir = Uhh.VectorFromAngle(degree + UnityEngine.Random.Range(-1f, +1f) * 10);

            ParticleBrain.Blood(caller.POS + dir * weaponRange * 0.5f, dir * UnityEngine.Random.Range(15f, 25f), hitColor);

            degree += 360 / (float)amount;
        }
    }

    bool hasMenu = false;

    public static bool HASMENU {
        get {
            if (inst == null)
                return false;

            return inst.hasMenu;
        }
    }

    Agent dummyAgent;
}
