/*
 * Builds a robot-world level: a start room, one random platform room per difficulty step plus one
 * with optional gaps, and an exit room. It then spawns geometry, floating platforms, gear,
 * dressing, agents and rewards scaled by difficulty. Finally it sets the floor, music, camera size
 * and colors and places invisible walls: one beside the SnakeHead and one beside the Butthole
 * object, sides swapped when reverse is set, plus a bouncy wall 150 units above HIGH_Y.
 */
using UnityEngine;

public class RobotLevel : LegoAssembler
{
    public override void Generate()
    {
        base.Generate();

        Vector2 wallPos_Left;
        Vector2 wallPos_Right;

        //START
        AddRoom(RoomLegos.SpecialPlatform(LegoCell.BlockType.playerStart));

        int MAX_PLATFORMS = CurrentLevel.DIFFICULTY + 1;

        // Difficulties 0, 3, 6 and so on allow a secret room, but it replaces only index 3, so
        // MAX_PLATFORMS must be at least 4. Difficulty 0 has one platform and never gets it.
        bool SECRET_PLATFORM = CurrentLevel.DIFFICULTY % 3 == 0;

        for (int i = 0; i < MAX_PLATFORMS; i++)
        {
            if (i == 3 && SECRET_PLATFORM)
            {
                AddRoom(RoomLegos.RobotSecretPlatform());
            }
            else
            {
                // rand selects exactly one of the six room kinds below as step counts up from 0.
                // On the last platform the range is 0..4, so PlatformFall (step 5) never comes
                // right before the exit.
                int platformAmount = 6;
                int step = 0;
                int rand = Random.Range(0, platformAmount);
                if (i == MAX_PLATFORMS - 1)
                    rand = Random.Range(0, platformAmount - 1);
                //Platform
                if (step == rand)
                {
                    AddRoom(RoomLegos.Platform());
                }

                //Climb
                step++;
                if (step == rand)
                {
                    AddRoom(RoomLegos.PlatformClimb());
                }

                //Pit
                step++;
                if (step == rand)
                {
                    AddRoom(RoomLegos.PlatformPit());
                }
                //Double
                step++;
                if (step == rand)
                {
                    AddRoom(RoomLegos.DoublePlatform());
                }
                //Covered
                step++;
                if (step == rand)
                {
                    AddRoom(RoomLegos.CoveredPlatform());
                }
                step++;
                if (step == rand)
                {
                    AddRoom(RoomLegos.PlatformFall());
                }
            }

            if (Uhh.Chance(50))
            {
                AddRoom(RoomLegos.EmptyGap());
            }
        }
        //GROUND
        AddRoom(RoomLegos.SpecialPlatform(LegoCell.BlockType.playerExit));

        SpawnGeometry();
        TrimAirpositions(25);

        // Each pick takes an air position and places three platform pieces centered on it, two
        // units apart.
        for (int i = 0; i < MAX_PLATFORMS; i++)
        {
            Vector2 platspawn = TakeRandomPosition("air");
            for (int j = -1; j < 2; j++)
            {
                Spawn(platform, platspawn + Vector2.right * j * 2, 1);
            }
        }

        SpawnMissingGear();
        SpawnDressing(MAX_PLATFORMS);

        // Difficulty 4 gives 5 platforms times (4*0.5 + 1) = 15 air and 15 ground agents, and by
        // integer division 5/2 = 2 wall agents and 5/3 = 1 roof agent.
        int spawnCounter = Mathf.RoundToInt(MAX_PLATFORMS * (CurrentLevel.DIFFICULTY * 0.5f + 1));

        SpawnAirAgents(spawnCounter);
        SpawnGroundAgents(spawnCounter);
        SpawnWallAgents(MAX_PLATFORMS / 2);
        SpawnRoofAgents(MAX_PLATFORMS / 3);

        SpawnRewards();

        if (CurrentLevel.DIFFICULTY == 4)
            SpawnBlueberries();

        CurrentLevel.SetFloor(Floor() - 10);
        MusicBrain.Play("robot_WORLD");
        CurrentLevel.SetOrtho(16);

        ColorScheme.SetRobotColors();


        wallPos_Right = Vector2.zero;
        wallPos_Left = Vector2.zero;


        if(reverse)
        {
            wallPos_Left = FindObjectOfType<Butthole>().POS + Vector2.right * 20;
            wallPos_Right = FindObjectOfType<SnakeHead>().POS + Vector2.left * 20;
        }
        else
        {
            wallPos_Right = FindObjectOfType<Butthole>().POS + Vector2.left * 20;
            wallPos_Left = FindObjectOfType<SnakeHead>().POS + Vector2.right * 20;
        }

        CreateWall(wallPos_Left, Vector2.left);
        CreateWall(wallPos_Right, Vector2.right);
        CreateWall(Vector2.up * (HIGH_Y + 150), Vector2.down, true);

        God.SetRichPresence("rich_in_robot");
        SFXBrain.SetRobotWorld();
    }

    void CreateWall(Vector2 p, Vector2 dir, bool bouncy = false)
    {
        GameObject wallObject = new GameObject("invis wall");
        wallObject.transform.position = p;
        InvisibleWall wall = wallObject.AddComponent<InvisibleWall>();
        wall.blockDirection = dir;
        wall.bouncy = bouncy;
    }
}
