/*
 * At start, sets up the robot boss level: chill mode, the boss music, robot colours and sound
 * world, floor 0, the boss-level flag, snake entry turned off, and the given sprite as the
 * double-jump platform.
 */
using UnityEngine;

public class RobotBossLevel : MonoBehaviour
{
    public Sprite platform;

    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    private void Start() {
        CurrentLevel.SetChill(true);
        MusicBrain.Play("robot_BOSS");
        ColorScheme.SetRobotColors();
        CurrentLevel.SetFloor(0);
        CurrentLevel.SetBossLevel(true);
        CurrentLevel.CANENTERSNAKES = false;
        SFXBrain.SetRobotWorld();
        CurrentLevel.SetDoubleJumpPlatform(platform);
    }
}
