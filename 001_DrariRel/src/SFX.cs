/*
 * Forwards named sound requests to an SFXObject that it creates on a separate GameObject kept
 * across scene loads. Add and AddLoop register names against file paths built from the current
 * prefix, which is "sfx/" by default or the one given to SetPrefix. The playback and parameter
 * methods pass names straight through to that object.
 */
using System;
using UnityEngine;

public class SFX : MonoBehaviour
{
	public Vector2 POS
	{
		get
		{
			return base.transform.position;
		}
		set
		{
			base.transform.position = value;
		}
	}

	private void Awake()
	{
		this.CreateSFXO();
	}

	public void SetPrefix(string prefix)
	{
		// The slash is appended here, so pass the folder name without one.
		this.prefix = prefix + "/";
	}

	public void ClearPrefix()
	{
		this.prefix = "";
	}

	public void Add(string name, string filename)
	{
		this.sfxo.Add(name, this.prefix + filename);
	}

	public void AddLoop(string name, string filename)
	{
		this.sfxo.Add(name, this.prefix + filename);
		// The looping flag is set on the whole SFXObject, not on the entry just added.
		this.sfxo.looping = true;
	}

	public void Play(string name)
	{
		this.sfxo.Play(name, this.canPlayOffscreen);
	}

	public void Stop(string name)
	{
		this.sfxo.Stop(name);
	}

	public void SetParameter(string soundName, string parameterName, float value)
	{
		this.sfxo.SetParameter(soundName, parameterName, value);
	}

	public void SetGlobalParameter(string parameterName, float value)
	{
		FMODUnity.RuntimeManager.StudioSystem.setParameterByName(parameterName, value, false);
	}

	public bool IsPlaying(string name)
	{
		return this.sfxo.IsPlaying(name);
	}

	private void CreateSFXO()
	{
		GameObject sfxoObject = new GameObject("__sfxo_" + base.gameObject.name);
		this.sfxo = sfxoObject.AddComponent<SFXObject>();
		this.sfxo.SetOwner(this);
		UnityEngine.Object.DontDestroyOnLoad(sfxoObject);
	}

	public bool canPlayOffscreen;

	private string prefix = "sfx/";

	private SFXObject sfxo;
}
