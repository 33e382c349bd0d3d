/*
 * Holds one run's progression in a single instance reached through static members: worlds left,
 * the queue of upcoming levels, levels visited, keys collected and run flags. A world starts with
 * CreateChain, or with the tutorial or death-world chain, which fills nextLevels. NextLevel then
 * pops entries until the queue is empty, after which it returns the level select. Every static
 * member dereferences inst, so an instance must have run Awake first.
 */
using System.Collections.Generic; 
using UnityEngine; 
 
public class GameProgression : MonoBehaviour
{
	public List<int> gotKeys = new List<int> (); 
	public List<string> availableWorlds = new List<string>();
	/// <summary>
	/// Number of regular levels queued for each world before its extra level.
	/// </summary>
	public static int WORLDLENGTH { 
		get {
			return 4;
		}
	} 
	private List<string> pathTaken = new List<string>();
	public List<string> nextLevels = new List<string> (); 
	public float gametime; 
	public bool pacifist; 
	public int worldsBeat; 
	private bool gameSafeToLeave;
	private static GameProgression inst;
	public bool activatedSallyBabies;
	public static bool PACIFIST_RUN {
		get {
			return GameProgression.inst.pacifist; 
		}
		set {
			GameProgression.inst.pacifist = value;
		}
	} 
	public static int WORLDS_BEAT {
		get {
			return GameProgression.inst.worldsBeat; 
		}
		set {
			GameProgression.inst.worldsBeat = value;
		}
	} 
	public static bool SAFE_TO_LEAVE { 
		get {
			return GameProgression.inst.gameSafeToLeave; 
		}
		set {
			GameProgression.inst.gameSafeToLeave = value;
		}
	}
	public static List<string> WORLDS{
		get{
			return GameProgression.inst.availableWorlds;
		}
	}
	public static bool ACTIVATED_SALLY_BABIES { 
		get {
			return GameProgression.inst.activatedSallyBabies;
		}
		set {
			GameProgression.inst.activatedSallyBabies = value;
		}
	}


	/// <summary>
	/// The first instance becomes the shared one; the statics never read the fields of later
	/// instances.
	/// </summary>
	void Awake ()
	{
		if (GameProgression.inst == null) {
			GameProgression.inst = this;
		}
	}

	public static void NewGame ()
	{ 
		Spawner.Reset();
		GameProgression.inst.availableWorlds.Clear();
		GameProgression.inst.availableWorlds.Add("caves");
		GameProgression.inst.availableWorlds.Add("robotlands");
		GameProgression.inst.availableWorlds.Add("gutsland");
		GameProgression.inst.availableWorlds.Add("waterworld");


		// Each position is swapped with a random index. Random.Range with int arguments excludes
		// the upper bound, so the index falls in 0..Count-1.
		for(int i = 0; i < GameProgression.inst.availableWorlds.Count; i++){
			int swapIndex = Random.Range (0, GameProgression.inst.availableWorlds.Count);
			string world = GameProgression.inst.availableWorlds[swapIndex];
			GameProgression.inst.availableWorlds[swapIndex] = GameProgression.inst.availableWorlds[i];
			GameProgression.inst.availableWorlds[i] = world;
		}
		// A new run starts as pacifist, with no worlds beaten and the leave and Sally flags
		// cleared.
		GameProgression.PACIFIST_RUN = true; 
		GameProgression.WORLDS_BEAT = 0;
		GameProgression.ACTIVATED_SALLY_BABIES = false;
		GameProgression.SAFE_TO_LEAVE = false;
	}

	/// <summary>
	/// Unlike NewGame, this clears keys and play time but leaves the world list and run flags
	/// alone.
	/// </summary>
	public static void HardReset ()
	{ 
		GameProgression.inst.gotKeys = new List<int> ();  
		GameProgression.inst.gametime = 0; 
		Spawner.Reset();
	} 

	public static bool InMiddleOfWorld ()
	{ 
		return false; 
	} 

	public static bool OnPath ()
	{ 
		return GameProgression.inst.nextLevels.Count > 0;
	} 

	public static string NextLevel ()
	{ 
		if (GameProgression.inst.nextLevels.Count == 0) {
			return GameSettings.LEVELSELECT_NAME; 
		} 
		// An extra level is skipped when the unchill combo level is under 10. With
		// [cavesExtraLevel, coinTunnel] and a value of 7, the extra entry is dropped and
		// coinTunnel is returned.
		if (GameProgression.PeekNextLevel ().Contains ("ExtraLevel")) {
			if(God.COMBO.CUR_LEVEL_UNCHILL < 10){
				GameProgression.inst.nextLevels.RemoveAt(0);
			}
		}
        string level = GameProgression.inst.nextLevels [0];
        // Every returned level is recorded for HasBeenTo, and nothing in this class clears
        // pathTaken.
        GameProgression.inst.pathTaken.Add(level);
		GameProgression.inst.nextLevels.RemoveAt (0); 
		return level; 
	}
	public static bool GETS_EXTRA_LEVEL{
		get{
			return CurrentLevel.DIFFICULTY == 4 && God.COMBO.CUR_LEVEL > 9;
		}
	}

	public static string PeekNextLevel ()
	{ 
		if (GameProgression.inst.nextLevels.Count > 0) {
			return GameProgression.inst.nextLevels [0]; 
		} 
		return GameSettings.LEVELSELECT_NAME;  
	} 

	public static void ClearPath ()
	{ 
		GameProgression.inst.nextLevels.Clear (); 
	} 

	public static bool HasBeenTo (string level)
	{ 
		for (int i = 0; i < GameProgression.inst.pathTaken.Count; i++) {
			if(GameProgression.inst.pathTaken[i].Equals(level)){
				return true;
			}
		}
		return false;
	} 

	public static void CreateDeathWorldChain ()
	{ 
		GameProgression.inst.nextLevels.Clear (); 
		GameProgression.inst.nextLevels.Add ("deathworld"); 
		GameProgression.inst.nextLevels.Add ("deathworld"); 
		GameProgression.inst.nextLevels.Add ("deathworld");
		GameProgression.inst.nextLevels.Add ("deathworld");
        GameProgression.inst.nextLevels.Add("deathbosscorridor");
        GameProgression.inst.nextLevels.Add ("deathboss2"); 
		GameProgression.inst.nextLevels.Add ("endclimb"); 
		GameProgression.inst.nextLevels.Add ("credits");
		GameProgression.inst.nextLevels.Add ("partyZone");
	} 

	public static void CreateTutorial ()
	{ 
		GameProgression.inst.nextLevels.Clear (); 
		GameProgression.inst.nextLevels.Add ("tutorial"); 
		GameProgression.inst.nextLevels.Add ("tutorial"); 
		GameProgression.inst.nextLevels.Add ("tutorial");
		GameProgression.inst.nextLevels.Add ("tutorial");
		GameProgression.inst.nextLevels.Add (GameSettings.DEATHSLAIR_NAME); 
	} 

	/// <summary>
	/// For "caves" the queue becomes caves ×4, cavesExtraLevel, coinTunnel, miniShop, cavesboss,
	/// friendLevel, plus the level select if other worlds remain. The world is removed from
	/// availableWorlds, so the last chain has no level-select entry, and NextLevel returns it once
	/// the queue runs out.
	/// </summary>
	public static void CreateChain (string world)
	{ 
		GameProgression.inst.nextLevels.Clear ();  
		for(int i = 0; i < GameProgression.WORLDLENGTH; i++){
			GameProgression.inst.nextLevels.Add(world); 
		}
		GameProgression.inst.nextLevels.Add (world + "ExtraLevel");
		CurrentLevel.DIFFICULTY = 0; 
		GameProgression.inst.nextLevels.Add ("coinTunnel"); 
		GameProgression.inst.nextLevels.Add ("miniShop"); 
		GameProgression.inst.nextLevels.Add (world + "boss");
        GameProgression.inst.nextLevels.Add ("friendLevel");

		if (GameProgression.inst.availableWorlds.Contains (world)) {
			GameProgression.inst.availableWorlds.Remove(world);
		}
		if (GameProgression.inst.availableWorlds.Count > 0) {
			GameProgression.inst.nextLevels.Add (GameSettings.LEVELSELECT_NAME);
		}
	} 

	public static bool GOT_ALL_KEYS { 
		get { 
			// OnGotKey ignores repeats, so this counts distinct key ids.
			return GameProgression.inst.gotKeys.Count >= 3; 
		} 
	} 

	public static bool HasKey (int id)
	{ 
		return GameProgression.inst.gotKeys.Contains (id); 
	} 

	public static void OnGotKey (int index)
	{  
		if (GameProgression.inst.gotKeys.Contains (index)) {
			return;
		}
		GameProgression.inst.gotKeys.Add (index);  
	}  
}
