/*
 * Runs the cycle of player death and respawn as a scene singleton, and its static accessors read
 * the first instance to awaken. Each frame it counts the time since the last reported death. Once
 * every player character is dead, it waits out a short delay and then does one of two things: in
 * solo play with coins in a backpack it shows the coin collector, and otherwise it ends the game.
 * Other code calls PrepareRespawn to arm a spawn. A jump press then respawns through the current
 * spawn point, and ResetDeath clears the cycle. In multiplayer, dead players rejoin one at a time
 * by pressing jump once respawning is allowed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerDeathBrain : MonoBehaviour
{
	public static bool HANDLES_DEATH
	{
		get
		{
			return PlayerDeathBrain.inst.handlesDeath;
		}
	}

	public static int DEATH_COUNTER
	{
		get
		{
			return PlayerDeathBrain.inst.deaths;
		}
	}

	public static bool ALLOW_RESPAWN
	{
		get
		{
			// Respawning waits until 1.25 seconds after the last ReportDeath call and is blocked
			// while a level loads or after game over.
			return !GameSettings.LOADINGLEVEL && !GameSettings.GAMEOVER && PlayerDeathBrain.inst.timeSinceDeath > 1.25f;
		}
	}

	public static bool HAS_DEBT
	{
		get
		{
			// True from StartHandlingDeath until PrepareRespawn, while death is being handled but
			// no spawn is armed yet.
			return PlayerDeathBrain.inst.handlesDeath && !PlayerDeathBrain.inst.readyToSpawn;
		}
	}

	public static CoinCollector COIN_COLLECTOR
	{
		get
		{
			return PlayerDeathBrain.inst.coinCollector;
		}
	}

	private void Awake()
	{
		if (PlayerDeathBrain.inst == null)
		{
			PlayerDeathBrain.inst = this;
		}
	}

	private void Update()
	{
		if (CurrentLevel.FREE_RESPAWN)
		{
			return;
		}
		// Nothing else runs until a spawn point exists, and the lookup is retried every frame
		// until one is found.
		if (this.currentButthole == null)
		{
			this.currentButthole = UnityEngine.Object.FindObjectOfType<Butthole>();
			return;
		}
		// The cap stops the timer growing without bound while keeping it far above the 1.25 second
		// respawn threshold.
		if (this.timeSinceDeath < 666f)
		{
			this.timeSinceDeath += Time.deltaTime;
		}
		if (God.AllIkksAreDead() && !this.readyToSpawn)
		{
			if (!this.handlesDeath)
			{
				// Counts down from the 1.25 seconds that ResetDeath sets, and handlesDeath then
				// blocks StartHandlingDeath from running a second time.
				this.deathDelay -= Time.deltaTime;
				if (this.deathDelay <= 0f)
				{
					this.StartHandlingDeath();
					return;
				}
			}
		}
		else if (God.IKKS.Count > 1)
		{
			if (PlayerDeathBrain.ALLOW_RESPAWN)
			{
				// Player ids 0 to 4 are polled, and only a dead player who presses jump is brought
				// back.
				for (int i = 0; i < 5; i++)
				{
					if (God.ButtonOnDown(i, "jump"))
					{
						Ikk ikk = God.GetIkkWithId(i);
						if (ikk != null && ikk.dead)
						{
							this.Respawn(i);
						}
					}
				}
				return;
			}
		}
		else if (this.readyToSpawn)
		{
			// Any of ids 0 to 4 pressing jump calls Respawn, and the ResetDeath inside it clears
			// readyToSpawn so that later frames stop respawning.
			for (int j = 0; j < 5; j++)
			{
				if (God.ButtonOnDown(j, "jump"))
				{
					this.Respawn(j);
				}
			}
		}
	}

	public static void ReportDeath()
	{
		PlayerDeathBrain.inst.timeSinceDeath = 0f;
	}

	public static void SummonCoin(Coin c)
	{
		// The coin ignores walls so it can fly straight to the collector's agent.
		c.StopCaringAboutWalls();
		c.SetTarget(PlayerDeathBrain.inst.coinCollector.AGENT);
	}

	public static void ResetDeath()
	{
		PlayerDeathBrain.inst.readyToSpawn = false;
		PlayerDeathBrain.inst.handlesDeath = false;
		PlayerDeathBrain.inst.coinSpawnDelay = 1.25f;
		PlayerDeathBrain.inst.backpacks.Clear();
		PlayerDeathBrain.inst.deathDelay = 1.25f;
	}

	private void StartHandlingDeath()
	{
		ColorScheme.ResetColorScheme();
		this.deaths++;
		this.handlesDeath = true;
		bool hasCoins = false;
		// Coins count only in solo play; with several players hasCoins stays false and this leads to
		// game over.
		if (God.IKKS.Count <= 1)
		{
			foreach (Backpack backpack in UnityEngine.Object.FindObjectsOfType<Backpack>())
			{
				this.backpacks.Add(backpack);
				if (backpack.COINS > 0)
				{
					hasCoins = true;
				}
			}
		}
		if (hasCoins)
		{
			this.coinCollector.Appear();
			return;
		}
		// With no coins to spend, the collector still appears, a denial sound plays and the game
		// ends.
		this.coinCollector.AppearButDontCare();
		SFXBrain.Play("ui/continueAppearNoScore", this.coinCollector, "", 0f, "", 0f);
		GameSettings.GameOver();
	}

	public static void PrepareRespawn()
	{
		PlayerDeathBrain.inst.readyToSpawn = true;
		PlayerDeathBrain.inst.currentButthole.GrabCamera();
		PlayerDeathBrain.inst.currentButthole.SetSpawnCooldown(0.1f);
		PlayerDeathBrain.inst.coinCollector.Reset();
	}

	private void Respawn(int id)
	{
		this.currentButthole.SetSpawnCooldown(0.1f);
		Ikk ikk = God.GetIkkWithId(id);
		if (ikk != null)
		{
			// Both the agent's and the character's dead flags are cleared before it is placed
			// inside the spawn point.
			ikk.agent.DEAD = false;
			ikk.dead = false;
			this.currentButthole.PutInside(ikk.agent);
		}
		PlayerDeathBrain.ResetDeath();
	}

	public static void PromiseCoin()
	{
		PlayerDeathBrain.inst.coinCollector.PromiseMoney();
	}

	public static void OutOfMoney()
	{
		PlayerDeathBrain.inst.coinCollector.PromiseNothing();
		SFXBrain.Play("ui/continueCoinDeny", PlayerDeathBrain.inst, "", 0f, "", 0f);
	}

	public static void NewGame()
	{
		PlayerDeathBrain.inst.deaths = 0;
	}

	private static PlayerDeathBrain inst;

	public CoinCollector coinCollector;

	private Butthole currentButthole;

	public bool handlesDeath;

	public bool readyToSpawn;

	public float coinSpawnDelay;

	private List<Backpack> backpacks = new List<Backpack>();

	private float deathDelay;

	private float timeSinceDeath;

	public int deaths;
}
