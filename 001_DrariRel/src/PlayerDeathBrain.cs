using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Token: 0x02000265 RID: 613
public class PlayerDeathBrain : MonoBehaviour
{
	// Token: 0x170001B1 RID: 433
	// (get) Token: 0x06000C70 RID: 3184 RVA: 0x000728CA File Offset: 0x00070ACA
	public static bool HANDLES_DEATH
	{
		get
		{
			return PlayerDeathBrain.inst.handlesDeath;
		}
	}

	// Token: 0x170001B2 RID: 434
	// (get) Token: 0x06000C71 RID: 3185 RVA: 0x000728D6 File Offset: 0x00070AD6
	public static int DEATH_COUNTER
	{
		get
		{
			return PlayerDeathBrain.inst.deaths;
		}
	}

	// Token: 0x170001B3 RID: 435
	// (get) Token: 0x06000C72 RID: 3186 RVA: 0x000728E2 File Offset: 0x00070AE2
	public static bool ALLOW_RESPAWN
	{
		get
		{
			// Respawns wait 1.25 s after the last reported death and are blocked while loading or
			// on game over.
			return !GameSettings.LOADINGLEVEL && !GameSettings.GAMEOVER && PlayerDeathBrain.inst.timeSinceDeath > 1.25f;
		}
	}

	// Token: 0x170001B4 RID: 436
	// (get) Token: 0x06000C73 RID: 3187 RVA: 0x00072910 File Offset: 0x00070B10
	public static bool HAS_DEBT
	{
		get
		{
			// Debt means death handling began but the respawn hasn't been paid for yet.
			return PlayerDeathBrain.inst.handlesDeath && !PlayerDeathBrain.inst.readyToSpawn;
		}
	}

	// Token: 0x170001B5 RID: 437
	// (get) Token: 0x06000C74 RID: 3188 RVA: 0x00072929 File Offset: 0x00070B29
	public static CoinCollector COIN_COLLECTOR
	{
		get
		{
			return PlayerDeathBrain.inst.coinCollector;
		}
	}

	// Token: 0x06000C75 RID: 3189 RVA: 0x00072935 File Offset: 0x00070B35
	private void Awake()
	{
		if (PlayerDeathBrain.inst == null)
		{
			PlayerDeathBrain.inst = this;
		}
	}

	// Token: 0x06000C76 RID: 3190 RVA: 0x00072950 File Offset: 0x00070B50
	private void Update()
	{
		// Levels with free respawn bypass this logic entirely.
		if (CurrentLevel.FREE_RESPAWN)
		{
			return;
		}
		if (this.currentButthole == null)
		{
			this.currentButthole = UnityEngine.Object.FindObjectOfType<Butthole>();
			// Nothing happens until a spawn point exists; the search repeats every frame until one
			// is found.
			return;
		}
		// The timer stops near 666 s, well above the 1.25 s threshold, so it can't grow without
		// limit.
		if (this.timeSinceDeath < 666f)
		{
			this.timeSinceDeath += Time.deltaTime;
		}
		if (God.AllIkksAreDead() && !this.readyToSpawn)
		{
			if (!this.handlesDeath)
			{
				// The death sequence starts only once everyone has stayed dead through deathDelay.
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
			// With several players, any dead one respawns on their own jump press, no coin needed.
			if (PlayerDeathBrain.ALLOW_RESPAWN)
			{
				for (int i = 0; i < 5; i++)
				{
					if (God.ButtonOnDown(i, "jump"))
					{
						Ikk ikkWithId = God.GetIkkWithId(i);
						if (ikkWithId != null && ikkWithId.dead)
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
			// Solo play: once the coin is paid, any of the five input slots can trigger the
			// respawn.
			for (int j = 0; j < 5; j++)
			{
				if (God.ButtonOnDown(j, "jump"))
				{
					this.Respawn(j);
				}
			}
		}
	}

	// Token: 0x06000C77 RID: 3191 RVA: 0x00072A61 File Offset: 0x00070C61
	public static void ReportDeath()
	{
		PlayerDeathBrain.inst.timeSinceDeath = 0f;
	}

	// Token: 0x06000C78 RID: 3192 RVA: 0x00072A72 File Offset: 0x00070C72
	public static void SummonCoin(Coin c)
	{
		c.StopCaringAboutWalls();
		c.SetTarget(PlayerDeathBrain.inst.coinCollector.AGENT);
	}

	// Token: 0x06000C79 RID: 3193 RVA: 0x00072A90 File Offset: 0x00070C90
	public static void ResetDeath()
	{
		PlayerDeathBrain.inst.readyToSpawn = false;
		PlayerDeathBrain.inst.handlesDeath = false;
		PlayerDeathBrain.inst.coinSpawnDelay = 1.25f;
		PlayerDeathBrain.inst.backpacks.Clear();
		PlayerDeathBrain.inst.deathDelay = 1.25f;
	}

	// Token: 0x06000C7A RID: 3194 RVA: 0x00072AC8 File Offset: 0x00070CC8
	private void StartHandlingDeath()
	{
		ColorScheme.ResetColorScheme();
		this.deaths++;
		this.handlesDeath = true;
		bool flag = false;
		// Coins count only in solo play; with several players flag stays false and this leads to
		// game over.
		if (God.IKKS.Count <= 1)
		{
			foreach (Backpack backpack in UnityEngine.Object.FindObjectsOfType<Backpack>())
			{
				this.backpacks.Add(backpack);
				if (backpack.COINS > 0)
				{
					flag = true;
				}
			}
		}
		// Having any coins offers a paid continue; otherwise the collector shows and the game
		// ends.
		if (flag)
		{
			this.coinCollector.Appear();
			return;
		}
		this.coinCollector.AppearButDontCare();
		SFXBrain.Play("ui/continueAppearNoScore", this.coinCollector, "", 0f, "", 0f);
		GameSettings.GameOver();
	}

	// Token: 0x06000C7B RID: 3195 RVA: 0x00072B57 File Offset: 0x00070D57
	public static void PrepareRespawn()
	{
		PlayerDeathBrain.inst.readyToSpawn = true;
		PlayerDeathBrain.inst.currentButthole.GrabCamera();
		// Spawn cooldown is kept short so the respawn isn't held back.
		PlayerDeathBrain.inst.currentButthole.SetSpawnCooldown(0.1f);
		PlayerDeathBrain.inst.coinCollector.Reset();
	}

	// Token: 0x06000C7C RID: 3196 RVA: 0x00072B90 File Offset: 0x00070D90
	private void Respawn(int id)
	{
		this.currentButthole.SetSpawnCooldown(0.1f);
		Ikk ikkWithId = God.GetIkkWithId(id);
		if (ikkWithId != null)
		{
			ikkWithId.agent.DEAD = false;
			ikkWithId.dead = false;
			this.currentButthole.PutInside(ikkWithId.agent);
		}
		// Clears debt and timers so the next death starts over from the delays.
		PlayerDeathBrain.ResetDeath();
	}

	// Token: 0x06000C7D RID: 3197 RVA: 0x00072BDB File Offset: 0x00070DDB
	public static void PromiseCoin()
	{
		PlayerDeathBrain.inst.coinCollector.PromiseMoney();
	}

	// Token: 0x06000C7E RID: 3198 RVA: 0x00072BF7 File Offset: 0x00070DF7
	public static void OutOfMoney()
	{
		PlayerDeathBrain.inst.coinCollector.PromiseNothing();
		SFXBrain.Play("ui/continueCoinDeny", PlayerDeathBrain.inst, "", 0f, "", 0f);
	}

	public static void NewGame()
	{
		PlayerDeathBrain.inst.deaths = 0;
	}

	// Token: 0x04000B30 RID: 2864
	private static PlayerDeathBrain inst;

	// Token: 0x04000B31 RID: 2865
	public CoinCollector coinCollector;

	// Token: 0x04000B32 RID: 2866
	private Butthole currentButthole;

	// Token: 0x04000B33 RID: 2867
	public bool handlesDeath;

	// Token: 0x04000B34 RID: 2868
	public bool readyToSpawn;

	// Token: 0x04000B35 RID: 2869
	public float coinSpawnDelay;

	// Token: 0x04000B36 RID: 2870
	private List<Backpack> backpacks = new List<Backpack>();

	// Token: 0x04000B37 RID: 2871
	private float deathDelay;

	// Token: 0x04000B38 RID: 2872
	private float timeSinceDeath;

	// Token: 0x04000B39 RID: 2873
	public int deaths;
}
