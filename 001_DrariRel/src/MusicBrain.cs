/*
 * Plays one FMOD music event at a time through a single shared instance, set in Awake and used by
 * every static method. Play swaps or resumes events, while Update reapplies volume each frame and,
 * outside boss levels, feeds the combo level into event parameters.
 */
using UnityEngine;

public class MusicBrain : MonoBehaviour
{
	private static MusicBrain inst;
	public static string musicFolder = "mjusic/";
	public static string musicFolderFull = "event:/mjusic/";

	public static bool bossLevel = false;

	private FMOD.Studio.EventInstance clip;

	private string songname;

	private float musicVolumeMod = 1f;

	private int comboLevel = 0;

	private void Awake()
	{
		if (inst == null)
		{
			inst = this;
		}
	}

	private void Update()
	{
		// Effective volume is the settings value times musicVolumeMod, which Play resets to 1.
		clip.setVolume(GameSettings.MUSICVOLUME * musicVolumeMod);

		if (!CurrentLevel.BOSS_LEVEL)
		{
			SetCombo(God.COMBO.CUR_LEVEL);
		}
	}

	public static void SetCombo(int level, bool force = false)
	{
		// Parameters are sent only when the level changes or force is set; e.g. level 3 gives
		// LevelDifficulty 3 and ComboScore 1.5.
		if (inst.comboLevel != level || force == true)
		{
			inst.comboLevel = level;

			inst.clip.setParameterByName("LevelDifficulty", level);
			var comboScore = (float)level / 2;
			inst.clip.setParameterByName("ComboScore", comboScore);
		}
	}

	public static void Play(string songname)
	{
		// A new event starts only for a different song or a stopped one; otherwise the current
		// event is just unpaused.
		if (inst.songname != songname || !IsPlaying())
		{
			inst.clip.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			inst.clip.release();
			{
				inst.songname = songname;
				inst.clip = FMODUnity.RuntimeManager.CreateInstance(musicFolderFull + songname);
				inst.clip.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(inst.transform));
				inst.clip.start();
			}
		}

		SetPaused(false);
		SetVolumeMod(1f);
	}

	public static void SetVolumeMod(float value)
	{
		inst.musicVolumeMod = value;
	}

	public static bool IsPlaying()
	{
		FMOD.Studio.PLAYBACK_STATE state;
		inst.clip.getPlaybackState(out state);
		return state != FMOD.Studio.PLAYBACK_STATE.STOPPED;
	}

	public static void SetPaused(bool value)
	{
		inst.clip.setPaused(value);
	}

	public static void SetParameter(string paramName, float value)
	{
		inst.clip.setParameterByName(paramName, value);
	}
}
