/*
 * Sets up the cave boss arena on start: chill mode, no snake entry, camera size 16, the boss flag,
 * cave colors, music and sounds, and the double-jump platform sprite.
 */
using UnityEngine;

public class CavesBossLevel : MonoBehaviour
{
    public Sprite platform;
    void Start()
    {
        CurrentLevel.SetChill(true);
        CurrentLevel.CANENTERSNAKES = false;
        CurrentLevel.SetOrtho(16);
        CurrentLevel.SetBossLevel(true);
        ColorScheme.SetCavesColors();
        MusicBrain.Play("caves_BOSS");
        SFXBrain.SetCaveWorld();
        CurrentLevel.SetDoubleJumpPlatform(platform);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
