/*
 * Runs the combo meter. Each `Dong` credits a hit to an `Ikk`, adds experience and score, and
 * every fifth point raises the level and refills a countdown timer. While not paused, `Update`
 * counts the timer down; when it runs out with a level above 0, it drops one level, shortens later
 * windows through `currentTopLevel` and calls `Ding` to refill the timer. Reaching `maxlevel`
 * switches `ColorScheme` to a random single color, and decaying below it resets the scheme unless
 * `DONTRESET` is set. `Update` also writes `CurrentLevel.COLOR_OFFSET` every frame.
 */
using UnityEngine;

public class ComboBrain : MonoBehaviour
{
	public float TIMERVALUE { get { return timer / TIMERMAX; } }
	public bool RUNNING { get { return level > 0; } }
	/// <summary>
	/// `CUR_LEVEL_UNCHILL` adds 1 while any of these hold, so a combo with one experience point and
	/// level 0 reads as level 1.
	/// </summary>
	public bool ACTIVE { get { return fighting || exp > 0 || level > 0 || score > 0; } }
	public bool ISPAUSED { get { return paused; } }

	public Agent.Happening onDing;
	public Agent.Happening onDong;
	public Agent.Happening onDecreaselevel;
	public Agent.Happening onDecreaseExp;

	private int currentTopLevel;
	public float timer = 0f;
	public int exp = 0;
	public int level = 0;
	public int score = 0;
	private bool paused = false;
	private bool fighting = false;
	private float timeMax = 5f;
	private int maxlevel = 9;

	public float TIMERMAX
	{
		get
		{
			// Timer shrinks as currentTopLevel rises, e.g. 5 s at 0 and 2.5 s at 9; Update adds 2
			// per decay, up to 9.
			return timeMax * (1f - ((float)currentTopLevel / maxlevel * 0.5f));
		}
	}
	public int CUR_LEVEL { get { if (CurrentLevel.IsCHILL) { return 1; } else { return CUR_LEVEL_UNCHILL; } } }
	public int CUR_LEVEL_UNCHILL { get { return ((ACTIVE) ? 1 : 0) + level; } }
	public int CUR_LEVEL_CAPPED { get { return Mathf.Min(CUR_LEVEL, maxlevel + 1); } }
	public int MUSIC_LEVEL { get { return ((fighting) ? 1 : 0) + level; } }

	/// <summary>
	/// Resets the colors whenever the result is below 10, without checking `DONTRESET` as `Update`
	/// does.
	/// </summary>
	public void DecreaseLevel(int amount)
	{
		level -= amount;
		if (level < 0) { level = 0; }
		if (level < 10)
		{
			ColorScheme.ResetColorScheme();
		}
	}
	public void DecreaseExp(int amount)
	{
		exp -= amount;
		if (exp < 0) { exp = 0; }
	}
	public void Reset()
	{
		level = 0;
		exp = 0;
		score = 0;
		timer = 0f;
		currentTopLevel = 0;
		fighting = false;
	}

	private void Update()
	{
		// Friendly and chill levels return early, so the timer never counts down there.
		if (CurrentLevel.IsFRIENDLY)
		{
			CurrentLevel.COLOR_OFFSET = Time.time * 0.025f % 1f;
			return;
		}
		else if (CurrentLevel.IsCHILL)
		{
			CurrentLevel.COLOR_OFFSET = 0.2f;
			return;
		}
		else
		{
			// For example, level 3 gives an offset of 0.4.
			CurrentLevel.COLOR_OFFSET = (level + 1) * 0.1f;
		}
		if (!paused)
		{
			if (timer > 0f)
			{
				timer -= Time.deltaTime;
			}
			if (timer <= 0f && level > 0)
			{
				level -= 1;
				// Each decay shortens the next timer window, down to the 2.5 s of maxlevel.
				currentTopLevel = Mathf.Min(currentTopLevel + 2, maxlevel);
				if (level < maxlevel)
				{
					if (!ColorScheme.DONTRESET)
					{
						ColorScheme.ResetColorScheme();
					}
				}
				if (level == 0)
				{
					currentTopLevel = 0;
					SFXBrain.Play("ui/comboOver", this);
				}
				else
				{
					SFXBrain.Play("ui/comboDown", this);
				}
				Ding();
			}
		}
	}

	public void Pause()
	{
		paused = true;
		fighting = false;
		timer = TIMERMAX;
	}
	public void Freeze()
	{
		paused = true;
		timer = TIMERMAX;
	}
	public void Resume()
	{
		paused = false;
	}

	private int CAPPED_LEVEL { get { return Mathf.Min(level, maxlevel); } }

	/// <summary>
	/// If `level` is 0 the hit is worth 1, otherwise `CUR_LEVEL`. On the fifth experience point it
	/// also adds 10 times the new level, so a hit with level 0 and exp 4 is worth 1 + 10 = 11.
	/// </summary>
	public void Dong(Ikk subject)
	{
		if (CurrentLevel.BOSS_LEVEL)
		{
			return;
		}
		int dongvalue = 0;
		if (level == 0)
		{
			dongvalue = 1;
		}
		else
		{
			dongvalue = CUR_LEVEL;
		}

		exp += 1;

		if (exp > 4)
		{
			exp = 0;
			level += 1;
			if (!CurrentLevel.IsCHILL)
			{
				float pitch = CAPPED_LEVEL / 2f;
				SFXBrain.Play("mjusic/comboStabs", this, "ComboScore", pitch);
			}
			dongvalue += 10 * level;
		}
		subject.STATS.AddTo(IkkStats.score, dongvalue);
		score += dongvalue;
		// Undoes the extra shortening that decays added to later timer windows.
		currentTopLevel = CAPPED_LEVEL;

		fighting = true;

		GameProgression.PACIFIST_RUN = false;

		if (onDong != null)
		{
			onDong.Invoke();
		}

		if (RUNNING)
		{
			timer = TIMERMAX;
		}
		if (level >= maxlevel)
		{
			ColorScheme.RandomSingleColor();
		}
		//DRAMA!
		if (CUR_LEVEL == 2)
		{
			Achievements.Unlock("comboLevelLow");
		}
		if (CUR_LEVEL == 4)
		{
			Achievements.Unlock("comboLevelMid");
		}
		if (CUR_LEVEL == 7)
		{
			Achievements.Unlock("comboLevelHigh");
		}
		if (CUR_LEVEL == 10)
		{
			Achievements.Unlock("comboLevelHigher");
		}
		if (CUR_LEVEL == 20)
		{
			Achievements.Unlock("comboLevelInsane");
		}
		if (CUR_LEVEL == 69)
		{
			Achievements.Unlock("comboLevelNice");
		}
	}

	/// <summary>
	/// A mod of 1/`TIMERMAX` adds exactly one second to the timer, still capped at `TIMERMAX`.
	/// </summary>
	public void DamageHappened()
	{
		fighting = true;
		Ding(1f / TIMERMAX);
	}

	/// <summary>
	/// Does nothing at level 0; `onDing` fires only when the timer was refilled.
	/// </summary>
	public void Ding(float mod = 1f)
	{
		if (RUNNING)
		{
			timer += TIMERMAX * mod;
			if (TIMERMAX < timer)
			{
				timer = TIMERMAX;
			}
			if (onDing != null)
			{
				onDing.Invoke();
			}
		}
	}
	/// <summary>
	/// Unlike `Reset`, this keeps score, timer, `currentTopLevel` and `fighting`.
	/// </summary>
	public void Flush()
	{
		level = 0;
		exp = 0;
	}
}
