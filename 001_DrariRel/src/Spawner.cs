/*
 * Holds editor-assigned prefabs for heads, guns, upgrades and pickups, and spawns them through
 * God.SpawnAgent from static methods that use the single instance set in Awake. Reset builds
 * per-run pools from the full lists: every upgrade, but only guns and heads whose type is
 * unlocked. Drawing from a pool with take set removes the entry, so it cannot be drawn again until
 * the next Reset, while the All variants draw from the full lists. Unlocks persist as 0/1 ints in
 * DrariRel.Platform.PlayerPrefs and load once save data becomes available. Coin and ammo spawns
 * revive dead collectables in God.AGENTS before creating new ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
	/// <summary>
	/// Unlocked types; LoadUnlockProgression and LockAllGear clear these and re-add rifle and skull
	/// as defaults.
	/// </summary>
	public List<Gun.GunType> unlockedGuns = new List<Gun.GunType>();
	public List<Head.HeadType> unlockedHeads = new List<Head.HeadType>();

	//set these all up in the editor as assets
	public List<GameObject> heads = new List<GameObject>();
	public List<GameObject> guns = new List<GameObject>();
	public List<GameObject> upgrades = new List<GameObject>();

	//after this reset, heads and shit will be removed from this for you

	public List<GameObject> curHeadList = new List<GameObject>();
	public List<GameObject> curGunList = new List<GameObject>();
	public List<GameObject> curUpgradeList = new List<GameObject>();

	public static GameObject IKKPREFAB
	{
		get { return inst.ikk; }
	}
	public static GameObject STANDARD_HEAD
	{
		get { return inst.standardHead; }
	}

	public static GameObject STANDARD_GUN
	{
		get { return inst.standardGun; }
	}

	public static GameObject BACKPACK
	{
		get { return inst.backpack; }
	}

	public static Agent Backpack(Vector2 pos)
	{
		return God.SpawnAgent(BACKPACK, pos);
	}

	//prefabs for spawning ikks and coins and other pickups that can be shot into the game mid-play
	public GameObject ikk;
	public GameObject backpack;
	public GameObject keyGhost;
	public GameObject coinPrefab;
	public GameObject comboCoinPrefab;
	public GameObject ammoPrefab;
	public GameObject heartPrefab;
	public GameObject ikkGuiPrefab;
	public GameObject standardHead;
	public GameObject standardGun;

	public BulletShooter explosion;

	/// <summary>
	/// Set by the first Awake only; every static member dereferences it, so a Spawner must have
	/// awoken first.
	/// </summary>
	private static Spawner inst;

	/// <summary>
	/// Becomes true on the first LoadUnlockProgression and is never reset here.
	/// </summary>
	private bool loadedUnlocks;

	public static void Explode(Agent owner, Vector2 pos)
	{
		// The tiny upward vector only supplies a direction for the explosion shot at pos.
		inst.explosion.Shoot(owner, pos, Vector2.up * 0.01f);
	}

	private void Awake()
	{
		if (inst == null)
		{
			inst = this;
		}
	}

	private void Start()
	{
		// Reset runs before unlocks load, so these pools follow the editor-set unlock lists;
		// LoadUnlockProgression does not rebuild them, only the next Reset does.
		Reset();

		// Subscribing covers save data that arrives later; when it is already available, unlocks
		// are loaded at once.
		G2PlatformManager.Instance.SaveDataLoaded += LoadUnlockProgression;

		if (G2PlatformManager.Instance.IsSaveDataAvailable)
		{
			LoadUnlockProgression();
		}
	}

	private void OnDestroy()
	{
		// Unity's object bool check skips unsubscribing once the platform manager has been
		// destroyed.
		if (G2PlatformManager.Instance)
			G2PlatformManager.Instance.SaveDataLoaded -= LoadUnlockProgression;
	}

	public static bool LOADED_UNLOCKS
	{
		get
		{
			return inst.loadedUnlocks;
		}
	}

	/// <summary>
	/// Pools keep editor list order; each gun and head prefab must carry a Gun or Head component,
	/// since its type is read from it.
	/// </summary>
	public static void Reset()
	{
		inst.curUpgradeList.Clear();
		for (int i = 0; i < inst.upgrades.Count; i++)
		{
			inst.curUpgradeList.Add(inst.upgrades[i]);
		}

		inst.curGunList.Clear();
		for (int i = 0; i < inst.guns.Count; i++)
		{
			Gun g = inst.guns[i].GetComponent<Gun>();
			if (inst.unlockedGuns.Contains(g.gunType))
			{
				inst.curGunList.Add(inst.guns[i]);
			}
		}

		inst.curHeadList.Clear();
		for (int i = 0; i < inst.heads.Count; i++)
		{
			Head h = inst.heads[i].GetComponent<Head>();
			if (inst.unlockedHeads.Contains(h.headType))
			{
				inst.curHeadList.Add(inst.heads[i]);
			}
		}
	}

	public static void UnlockGun(Gun.GunType gun, Agent caller)
	{
		// Unlocking an already unlocked gun does nothing. Otherwise the first prefab of that type
		// joins the current pool; nothing is saved here.
		if (!inst.unlockedGuns.Contains(gun))
		{
			inst.unlockedGuns.Add(gun);
			if (caller != null) SFXBrain.Play("sfx/player/unlockGear", caller);

			for (int i = 0; i < inst.guns.Count; i++)
			{
				Gun g = inst.guns[i].GetComponent<Gun>();
				if (g.gunType == gun)
				{
					inst.curGunList.Add(inst.guns[i]);
					break;
				}
			}

			DebugInfo.Say("unlocked " + gun.ToString());
			// With a null caller no sound plays and the coroutine returns at once without effects.
			inst.StartCoroutine("UnlockEffects", caller);
		}

	}

	public static void UnlockHead(Head.HeadType head, Agent caller)
	{
		if (!inst.unlockedHeads.Contains(head))
		{
			inst.unlockedHeads.Add(head);
			if (caller != null) SFXBrain.Play("sfx/player/unlockGear", caller);

			for (int i = 0; i < inst.heads.Count; i++)
			{
				Head h = inst.heads[i].GetComponent<Head>();
				if (h.headType == head)
				{
					inst.curHeadList.Add(inst.heads[i]);
					break;
				}
			}

			DebugInfo.Say("unlocked " + head.ToString());
			inst.StartCoroutine("UnlockEffects", caller);

		}

	}

	private IEnumerator UnlockEffects(Agent agent)
	{
		if (agent != null)
		{
			float curAngle = Random.Range(0, 360);
			ParticleBrain.Dust(agent.POS, Vector2.zero, ColorScheme.GEAR);
			// Eight passes stepping 45 degrees cover a full circle, each jittered by up to 10
			// degrees, emitting mirrored particle pairs; six end-of-frame waits per pass spread
			// the effect over 48 frames.
			for (int i = 0; i < 8; i++)
			{
				Vector2 dir = Uhh.VectorFromAngle(curAngle + Random.Range(-1f, 1f) * 10f);
				yield return new WaitForEndOfFrame();
				ParticleBrain.Blood(agent.POS, dir * 30f, ColorScheme.LANTERN);
				yield return new WaitForEndOfFrame();
				ParticleBrain.CoinBling(agent.POS, dir * 20f, ColorScheme.GEAR);
				yield return new WaitForEndOfFrame();
				ParticleBrain.Blood(agent.POS, -dir * 30f, ColorScheme.LANTERN);
				yield return new WaitForEndOfFrame();
				ParticleBrain.CoinBling(agent.POS, -dir * 20f, ColorScheme.GEAR);
				yield return new WaitForEndOfFrame();
				curAngle += 45f;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	public static void LockAllGear()
	{
		inst.unlockedGuns.Clear();
		inst.unlockedHeads.Clear();
		inst.unlockedGuns.Add(Gun.GunType.rifle);
		inst.unlockedHeads.Add(Head.HeadType.skull);
		// Only the unlock lists change here; the current pools keep their entries until Reset.
		SaveUnlockProgression();
	}

	public static void UnlockAllGear()
	{
		// A null caller skips sound and particles, and the single save below replaces a save per
		// unlock.
		UnlockGun(Gun.GunType.shotgun, null);
		UnlockGun(Gun.GunType.lasergun, null);
		UnlockGun(Gun.GunType.bubblegun, null);
		UnlockGun(Gun.GunType.watergun, null);
		UnlockGun(Gun.GunType.baseballbat, null);
		UnlockGun(Gun.GunType.slugger, null);
		UnlockGun(Gun.GunType.flamethrower, null);
		UnlockGun(Gun.GunType.grenadelauncher, null);

		UnlockHead(Head.HeadType.gun, null);
		UnlockHead(Head.HeadType.ammo, null);
		UnlockHead(Head.HeadType.block, null);
		UnlockHead(Head.HeadType.teddy, null);
		UnlockHead(Head.HeadType.sight, null);
		UnlockHead(Head.HeadType.dash, null);
		UnlockHead(Head.HeadType.floaty, null);
		UnlockHead(Head.HeadType.flying, null);
		UnlockHead(Head.HeadType.ghost, null);
		UnlockHead(Head.HeadType.heart, null);
		UnlockHead(Head.HeadType.gravityHead, null);
		UnlockHead(Head.HeadType.vvvvvvHead, null);
		UnlockHead(Head.HeadType.wallClimber, null);
		SaveUnlockProgression();
	}

	public static void SaveUnlockProgression()
	{
		// Key names must match those read in LoadUnlockProgression, including the lasergun stored
		// as laserrifle; rifle and skull are not stored because loading always grants them.
		DrariRel.Platform.PlayerPrefs.SetInt("shotgun", inst.unlockedGuns.Contains(Gun.GunType.shotgun) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("laserrifle", inst.unlockedGuns.Contains(Gun.GunType.lasergun) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("bubblegun", inst.unlockedGuns.Contains(Gun.GunType.bubblegun) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("watergun", inst.unlockedGuns.Contains(Gun.GunType.watergun) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("baseballbat", inst.unlockedGuns.Contains(Gun.GunType.baseballbat) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("slugger", inst.unlockedGuns.Contains(Gun.GunType.slugger) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("flamethrower", inst.unlockedGuns.Contains(Gun.GunType.flamethrower) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("grenadelauncher", inst.unlockedGuns.Contains(Gun.GunType.grenadelauncher) ? 1 : 0);

		DrariRel.Platform.PlayerPrefs.SetInt("gunhead", inst.unlockedHeads.Contains(Head.HeadType.gun) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("ammohead", inst.unlockedHeads.Contains(Head.HeadType.ammo) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("blockhead", inst.unlockedHeads.Contains(Head.HeadType.block) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("teddyhead", inst.unlockedHeads.Contains(Head.HeadType.teddy) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("sighthead", inst.unlockedHeads.Contains(Head.HeadType.sight) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("dashhead", inst.unlockedHeads.Contains(Head.HeadType.dash) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("floatyhead", inst.unlockedHeads.Contains(Head.HeadType.floaty) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("flyinghead", inst.unlockedHeads.Contains(Head.HeadType.flying) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("ghosthead", inst.unlockedHeads.Contains(Head.HeadType.ghost) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("hearthead", inst.unlockedHeads.Contains(Head.HeadType.heart) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("gravityhead", inst.unlockedHeads.Contains(Head.HeadType.gravityHead) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("vvvvvvhead", inst.unlockedHeads.Contains(Head.HeadType.vvvvvvHead) ? 1 : 0);
		DrariRel.Platform.PlayerPrefs.SetInt("wallclimberhead", inst.unlockedHeads.Contains(Head.HeadType.wallClimber) ? 1 : 0);

		DrariRel.Platform.PlayerPrefs.SetInt("tutorialCompleted", GameSettings.TUTORIAL_COMPLETED ? 1 : 0);

		// Writes the values set above to storage in one call.
		DrariRel.Platform.PlayerPrefs.Save();
	}

	/// <summary>
	/// Public instance method so it can be the SaveDataLoaded handler; any key that is missing or
	/// not 1 leaves that gear locked.
	/// </summary>
	public void LoadUnlockProgression()
	{
		loadedUnlocks = true;

		unlockedGuns.Clear();
		unlockedHeads.Clear();
		unlockedGuns.Add(Gun.GunType.rifle);
		unlockedHeads.Add(Head.HeadType.skull);

		if (HeadUnlocked("gunhead"))
			unlockedHeads.Add(Head.HeadType.gun);
		if (HeadUnlocked("ammohead"))
			unlockedHeads.Add(Head.HeadType.ammo);
		if (HeadUnlocked("blockhead"))
			unlockedHeads.Add(Head.HeadType.block);
		if (HeadUnlocked("teddyhead"))
			unlockedHeads.Add(Head.HeadType.teddy);
		if (HeadUnlocked("sighthead"))
			unlockedHeads.Add(Head.HeadType.sight);
		if (HeadUnlocked("dashhead"))
			unlockedHeads.Add(Head.HeadType.dash);
		if (HeadUnlocked("floatyhead"))
			unlockedHeads.Add(Head.HeadType.floaty);
		if (HeadUnlocked("flyinghead"))
			unlockedHeads.Add(Head.HeadType.flying);
		if (HeadUnlocked("ghosthead"))
			unlockedHeads.Add(Head.HeadType.ghost);
		if (HeadUnlocked("hearthead"))
			unlockedHeads.Add(Head.HeadType.heart);
		if (HeadUnlocked("gravityhead"))
			unlockedHeads.Add(Head.HeadType.gravityHead);
		if (HeadUnlocked("vvvvvvhead"))
			unlockedHeads.Add(Head.HeadType.vvvvvvHead);
		if (HeadUnlocked("wallclimberhead"))
			unlockedHeads.Add(Head.HeadType.wallClimber);

		if (GunUnlocked("shotgun"))
			unlockedGuns.Add(Gun.GunType.shotgun);
		if (GunUnlocked("laserrifle"))
			unlockedGuns.Add(Gun.GunType.lasergun);
		if (GunUnlocked("bubblegun"))
			unlockedGuns.Add(Gun.GunType.bubblegun);
		if (GunUnlocked("watergun"))
			unlockedGuns.Add(Gun.GunType.watergun);
		if (GunUnlocked("baseballbat"))
			unlockedGuns.Add(Gun.GunType.baseballbat);
		if (GunUnlocked("slugger"))
			unlockedGuns.Add(Gun.GunType.slugger);
		if (GunUnlocked("flamethrower"))
			unlockedGuns.Add(Gun.GunType.flamethrower);
		if (GunUnlocked("grenadelauncher"))
			unlockedGuns.Add(Gun.GunType.grenadelauncher);

		// The tutorial flag shares this store and defaults to not completed.
		GameSettings.TUTORIAL_COMPLETED = DrariRel.Platform.PlayerPrefs.GetInt("tutorialCompleted", 0) == 1;

		Debug.Log(string.Format("Loaded Unlocked Progression (Heads: {0}, Guns: {1})", unlockedHeads.Count, unlockedGuns.Count));
	}


	private bool GunUnlocked(string gun)
	{
		// Unlocked only when the key exists and holds exactly 1; any other stored value counts as
		// locked.
		if (DrariRel.Platform.PlayerPrefs.HasKey(gun) && DrariRel.Platform.PlayerPrefs.GetInt(gun, 0) == 1)
		{
			return true;
		}
		return false;
	}


	private bool HeadUnlocked(string head)
	{
		if (DrariRel.Platform.PlayerPrefs.HasKey(head) && DrariRel.Platform.PlayerPrefs.GetInt(head, 0) == 1)
		{
			return true;
		}
		return false;
	}


	public static Agent Ammo(Vector2 pos, Vector2 dir)
	{
		// The scan also prunes null entries from God.AGENTS, stepping i back so the element
		// shifted into slot i is not skipped.
		for (int i = 0; i < God.AGENTS.Count; i++)
		{
			if (God.AGENTS[i] == null)
			{
				Destroy(God.AGENTS[i]);
				God.AGENTS.RemoveAt(i);
				i--;
			}
			else if (God.AGENTS[i].IsCOLLECTABLE)
			{
				// A dead ammo is reused and revived instead of spawning a new one.
				if (God.AGENTS[i].DEAD && God.AGENTS[i].COLLECTABLE is Ammo)
				{
					// The first dead ammo found is moved to pos, given the new velocity and marked
					// alive, so no new agent is spawned.
					Ammo a = God.AGENTS[i].GetComponent<Ammo>();
					a.AGENT.DEAD = false;
					a.POS = pos;
					a.AGENT.RESOLVER.VEL = dir;
					return a.AGENT;
				}
			}
		}

		// A fresh ammo agent is spawned only when no dead one exists to reuse.
		Agent g = God.SpawnAgent(inst.ammoPrefab, pos);
		g.RESOLVER.VEL = dir;

		return g;
	}

	public static Agent Heart(Vector2 pos)
	{
		Agent h = God.SpawnAgent(inst.heartPrefab, pos);
		// Hearts ignore any direction and get a random launch velocity from Uhh.RandomVector(7f,
		// 15f).
		h.RESOLVER.VEL = Uhh.RandomVector(7f, 15f);
		return h;
	}

	public static Agent Coin(Vector2 pos, Vector2 dir)
	{
		// Same reuse scan as Ammo, but only dead plain coins qualify; combo coins are left for
		// ComboCoin.
		for (int i = 0; i < God.AGENTS.Count; i++)
		{
			if (God.AGENTS[i] == null)
			{
				God.AGENTS.RemoveAt(i);
				i--;
			}
			else if (God.AGENTS[i].IsCOLLECTABLE)
			{
				// A dead coin, not a combo coin, is reused and revived by clearing DEAD.
				if (God.AGENTS[i].DEAD && God.AGENTS[i].COLLECTABLE is Coin c && !c.comboCoin)
				{
					God.AGENTS[i].POS = pos;
					God.AGENTS[i].RESOLVER.VEL = dir;
					God.AGENTS[i].DEAD = false;

					return God.AGENTS[i];
				}
			}
		}

		Agent g = God.SpawnAgent(inst.coinPrefab, pos);
		g.RESOLVER.VEL = dir;

		return g;
	}

	public static Agent ComboCoin(Vector2 pos, Vector2 dir)
	{
		for (int i = 0; i < God.AGENTS.Count; i++)
		{
			if (God.AGENTS[i] == null)
			{
				God.AGENTS.RemoveAt(i);
				i--;
			}
			else if (God.AGENTS[i].IsCOLLECTABLE)
			{
				// Only dead combo coins are reused here, since they come from their own prefab.
				if (God.AGENTS[i].DEAD && God.AGENTS[i].COLLECTABLE is Coin c && c.comboCoin)
				{
					God.AGENTS[i].POS = pos;
					God.AGENTS[i].RESOLVER.VEL = dir;
					God.AGENTS[i].DEAD = false;

					return God.AGENTS[i];
				}
			}
		}

		Agent g = God.SpawnAgent(inst.comboCoinPrefab, pos);
		g.RESOLVER.VEL = dir;

		return g;
	}

	public static bool HAS_UPGRADES
	{
		get { return inst.curUpgradeList.Count > 0; }
	}

	public static Agent RandomUpgradeAll(Vector2 pos, Vector2 dir)
	{
		// Draws from the full upgrade list and leaves the current pool untouched, so repeats are
		// possible.
		if (inst.upgrades.Count == 0)
		{
			print("tried to spawn an upgrade but that list's null lol >:'(");
			return null;
		}

		// Integer Random.Range excludes the upper bound: with 4 upgrades r is 0 to 3.
		int r = Random.Range(0, inst.upgrades.Count);
		Agent g = God.SpawnAgent(inst.upgrades[r], pos);
		g.RESOLVER.VEL = dir;

		return g;
	}

	public static Agent RandomUpgrade(Vector2 pos, Vector2 dir, bool take = true)
	{
		if (inst.upgrades.Count == 0)
		{
			print("tried to spawn an upgrade but that list's null lol >:'(");
			return null;
		}
		// Null can mean either no upgrades at all or a pool already drained by takes this run.
		if (inst.curUpgradeList.Count == 0)
		{
			print("ran out of upgrades !!");
			return null;
		}

		int r = Random.Range(0, inst.curUpgradeList.Count);
		// The entry is removed after spawning, so that upgrade cannot be drawn again before the
		// next Reset.
		if (take)
		{
			Agent g = God.SpawnAgent(inst.curUpgradeList[r], pos);
			inst.curUpgradeList.RemoveAt(r);
			g.RESOLVER.VEL = dir;
			return g;
		}
		else
		{
			Agent g = God.SpawnAgent(inst.curUpgradeList[r], pos);
			g.RESOLVER.VEL = dir;
			return g;
		}
	}

	public static GameObject UpgradeGameObject()
	{
		// Returns the prefab without spawning it and removes it from the pool; with no empty
		// check, the pool must hold at least one entry.
		int r = Random.Range(0, inst.curUpgradeList.Count);
		GameObject g = inst.curUpgradeList[r];
		inst.curUpgradeList.RemoveAt(r);
		return g;
	}

	public static void RemoveUpgrade(Upgrade upgrade)
	{
		// Matches by upgradeType, skips null entries and removes at most the first match.
		for (int i = 0; i < inst.curUpgradeList.Count; i++)
		{
			if (inst.curUpgradeList[i] != null)
			{
				if (inst.curUpgradeList[i].GetComponent<Upgrade>().upgradeType == upgrade.upgradeType)
				{
					inst.curUpgradeList.RemoveAt(i);
					print("removed " + upgrade.pickup_message + " from spawer");
					return;
				}
			}
		}
	}

	public static bool HAS_GUN
	{
		get { return inst.curGunList.Count > 0; }
	}

	public static Agent RandomGunAll(Vector2 pos)
	{
		if (inst.guns.Count == 0)
		{
			print("tried to spawn a gun but that list's null lol >:'(");
			return null;
		}

		// Any gun in the full list can come out, unlocked or not, and the pool is unchanged.
		int r = Random.Range(0, inst.guns.Count);
		Agent g = God.SpawnAgent(inst.guns[r], pos);

		return g;
	}

	public static Agent RandomGun(Vector2 pos, bool take = true)
	{
		if (inst.guns.Count == 0)
		{
			print("tried to spawn a gun but that list's null lol >:'(");
			return null;
		}
		if (inst.curGunList.Count == 0)
		{
			print("ran out of guns !!");
			return null;
		}

		// With take set the drawn gun leaves the pool; otherwise the pool is unchanged.
		int r = Random.Range(0, inst.curGunList.Count);
		if (take)
		{
			Agent b = God.SpawnAgent(inst.curGunList[r], pos);
			if (take)
			{
				inst.curGunList.RemoveAt(r);
			}
			return b;
		}
		else
		{
			return God.SpawnAgent(inst.curGunList[r], pos);
		}
	}

	public static void RemoveGun(Gun gun)
	{
		// Matches by gunType and removes at most one pool entry.
		for (int i = 0; i < inst.curGunList.Count; i++)
		{
			if (inst.curGunList[i] != null)
			{
				if (inst.curGunList[i].GetComponent<Gun>().gunType == gun.gunType)
				{
					inst.curGunList.RemoveAt(i);
					print("removed " + gun.GEAR.pickupMsg + " from spawer");
					return;
				}
			}
		}
	}

	public static bool HAS_HEAD
	{
		get { return inst.curHeadList.Count > 0; }
	}

	public static Agent RandomHeadAll(Vector2 pos)
	{
		if (inst.heads.Count == 0)
		{
			print("tried to spawn a head but that list's null lol >:'(");
			return null;
		}

		int r = Random.Range(0, inst.heads.Count);
		Agent g = God.SpawnAgent(inst.heads[r], pos);

		return g;
	}

	public static Agent GetUnlockedHead(Vector2 pos, int index)
	{
		// index counts into curHeadList, whose order follows the heads list filtered at Reset plus
		// later unlock appends.
		if (index >= inst.curHeadList.Count)
		{
			print("index out of bounds for unlocked heads! " + index);
			return null;
		}

		Agent g = God.SpawnAgent(inst.curHeadList[index], pos);

		return g;
	}

	public static Agent RandomHead(Vector2 pos, bool take = true)
	{
		if (inst.heads.Count == 0)
		{
			print("tried to spawn a head but that list's null lol >:'(");
			return null;
		}
		if (inst.curHeadList.Count == 0)
		{
			print("ran out of heads !!");
			return null;
		}

		// Same draw as RandomGun: take removes the spawned head from the pool.
		int r = Random.Range(0, inst.curHeadList.Count);
		if (take)
		{
			Agent g = God.SpawnAgent(inst.curHeadList[r], pos);
			inst.curHeadList.RemoveAt(r);
			return g;
		}
		else
		{
			return God.SpawnAgent(inst.curHeadList[r], pos);
		}
	}

	public static void RemoveHead(Head head)
	{
		for (int i = 0; i < inst.curHeadList.Count; i++)
		{
			if (inst.curHeadList[i] != null)
			{
				if (inst.curHeadList[i].GetComponent<Head>().headType == head.headType)
				{
					inst.curHeadList.RemoveAt(i);
					print("removed " + head.GEAR.pickupMsg + " from spawer");
					return;
				}
			}
		}
	}

	public static void GUI(Ikk owner)
	{
		// The GUI object is created at God.NOWHERE and bound to its owner.
		Instantiate(inst.ikkGuiPrefab, God.NOWHERE, Quaternion.identity).GetComponent<GonnerGUI>().ikk = owner;
	}

	public static Agent SpawnKeyGhost(Vector2 pos)
	{
		// At most three key ghosts exist; each gets the count before it was added, so they are set
		// up as 0, 1 and 2.
		if (God.KEY_GHOSTS.Count >= 3)
		{
			return null;
		}
		Agent k = God.SpawnAgent(inst.keyGhost, pos);
		KeyGhost ghost = k.GetComponent<KeyGhost>();
		ghost.Setup(God.KEY_GHOSTS.Count);
		God.KEY_GHOSTS.Add(ghost);
		return k;
	}
}
