using UnityEngine;

/// <summary>
/// Sets up the boss arena: no snakes, zoom 18, the gut colour scheme, boss music and the platform
/// sprite used for double jumps.
/// </summary>
public class GutsBossLevel : MonoBehaviour
{
	public Sprite platform;

	// Use this for initialization
	void Start ()
	{
		CurrentLevel.SetChill(true);
		CurrentLevel.CANENTERSNAKES = false;
		CurrentLevel.ZOOMLEVEL = 18;
		ColorScheme.SetGutsColors();
		CurrentLevel.SetBossLevel(true);
		MusicBrain.Play("gut_BOSS");
		SFXBrain.SetGutsWorld();
		CurrentLevel.SetDoubleJumpPlatform(platform);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
