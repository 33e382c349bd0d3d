/*
 * Sets up the water boss level once at start: chill and boss-level flags, CANENTERSNAKES off,
 * water colors and sound, the boss music, and the platform sprite for double jumps.
 */
using UnityEngine;
using I2.Loc;

public class WaterWorldBossLevel : MonoBehaviour
{
	public Sprite platform;
	void Start()
	{
		CurrentLevel.SetChill(true);
		CurrentLevel.CANENTERSNAKES = false;
		CurrentLevel.SetBossLevel(true);
		ColorScheme.SetWaterColors();
		
		MusicBrain.Play("fish_BOSS");
		SFXBrain.SetWaterWorld();

		CurrentLevel.SetDoubleJumpPlatform(platform);
	}

	void Update()
	{

	}

	public Vector2 POS
	{
		get => transform.position;
		set => transform.position = value;
	}

	public float ROT
	{
		get => transform.rotation.eulerAngles.z;
		set => transform.rotation = Quaternion.Euler(0, 0, value);
	}
}
