using System;
using UnityEngine;

// Token: 0x020003BA RID: 954
public class SFX : MonoBehaviour
{
	// Token: 0x17000206 RID: 518
	// (get) Token: 0x06001B14 RID: 6932 RVA: 0x000CCE38 File Offset: 0x000CB038
	// (set) Token: 0x06001B15 RID: 6933 RVA: 0x000CCE45 File Offset: 0x000CB045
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

	// Token: 0x06001B16 RID: 6934 RVA: 0x000CCE53 File Offset: 0x000CB053
	private void Awake()
	{
		this.CreateSFXO();
	}

	// Token: 0x06001B17 RID: 6935 RVA: 0x000CCE5B File Offset: 0x000CB05B
	public void SetPrefix(string prefix)
	{
		// The separator is added here, so callers pass the folder name alone.
		this.prefix = prefix + "/";
	}

	// Token: 0x06001B18 RID: 6936 RVA: 0x000CCE6E File Offset: 0x000CB06E
	public void ClearPrefix()
	{
		this.prefix = "";
	}

	// Token: 0x06001B19 RID: 6937 RVA: 0x000CCE7B File Offset: 0x000CB07B
	public void Add(string name, string filename)
	{
		// The name is joined to the prefix current at this call; changing the prefix later leaves
		// earlier entries alone.
		this.sfxo.Add(name, this.prefix + filename);
	}

	// Token: 0x06001B1A RID: 6938 RVA: 0x000CCE95 File Offset: 0x000CB095
	public void AddLoop(string name, string filename)
	{
		this.sfxo.Add(name, this.prefix + filename);
		// The looping flag is on the shared player, so every sound this owner added is affected,
		// not just this one.
		this.sfxo.looping = true;
	}

	// Token: 0x06001B1B RID: 6939 RVA: 0x000CCEBA File Offset: 0x000CB0BA
	public void Play(string name)
	{
		this.sfxo.Play(name, this.canPlayOffscreen);
	}

	// Token: 0x06001B1C RID: 6940 RVA: 0x000CCECE File Offset: 0x000CB0CE
	public void Stop(string name)
	{
		this.sfxo.Stop(name);
	}

	// Token: 0x06001B1D RID: 6941 RVA: 0x000CCEDC File Offset: 0x000CB0DC
	public void SetParameter(string soundName, string parameterName, float value)
	{
		this.sfxo.SetParameter(soundName, parameterName, value);
	}

	// Token: 0x06001B1E RID: 6942 RVA: 0x000CCEEC File Offset: 0x000CB0EC
	public void SetGlobalParameter(string parameterName, float value)
	{
		// Sets an FMOD global parameter, so every event using it changes, not only this owner's.
		FMODUnity.RuntimeManager.StudioSystem.setParameterByName(parameterName, value, false);
	}

	// Token: 0x06001B1F RID: 6943 RVA: 0x000CCEFB File Offset: 0x000CB0FB
	public bool IsPlaying(string name)
	{
		return this.sfxo.IsPlaying(name);
	}

	// Token: 0x06001B20 RID: 6944 RVA: 0x000CCF0C File Offset: 0x000CB10C
	private void CreateSFXO()
	{
		// The player lives in its own object kept across scene loads, so sounds can continue after
		// the owner's scene is unloaded.
		GameObject gameObject = new GameObject("__sfxo_" + base.gameObject.name);
		this.sfxo = gameObject.AddComponent<SFXObject>();
		this.sfxo.SetOwner(this);
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	// Token: 0x0400188A RID: 6282
	public bool canPlayOffscreen;

	// Token: 0x0400188B RID: 6283
	private string prefix = "sfx/";

	// Token: 0x0400188C RID: 6284
	private SFXObject sfxo;
}
