/*
 * Builds a water-world level with LegoAssembler. It adds a start room, then DIFFICULTY + 1 random
 * rooms, then an exit room. After that it spawns solid geometry, then lightables, one water body,
 * agents and rewards. It finishes by setting music, camera size, rich presence and sound effects.
 * base.Generate runs first, and the geometry is spawned before anything is placed with
 * RandomPosition.
 */
using UnityEngine;

public class WaterWorldGen : LegoAssembler
{
    public GameObject waterPrefab;
    
    public GameObject lightablePrefab;

    public override void Generate()
    {
        base.Generate();

        AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerStart));

        int length = CurrentLevel.DIFFICULTY + 1;

        // Also true at difficulty 0, but a secret room needs i == 3, so it appears only from
        // difficulty 3; at difficulty 3 the fourth of four rooms is secret.
        bool special = CurrentLevel.DIFFICULTY % 3 == 0;

        for (int i = 0; i < length; i++)
        {
            if(i == 3 && special)
            {
                if (Uhh.Chance(50))
                {
                    AddRoom(RoomLegos.CaveSecretRoomDown());
                }
                else
                {
                    AddRoom(RoomLegos.CaveSecretRoomUp());
                }
            }
            else
            {
                // Exactly one of the five rooms matches rand, so each has a 1 in 5 chance.
                int index = 0;
                int rand = Random.Range(0, 5);

                if (rand == index)
                {
                    AddRoom(RoomLegos.WaterRoom());
                }
                index++;

                if (rand == index)
                {
                    AddRoom(RoomLegos.WaterDip());
                }
                index++;

                if (rand == index)
                {
                    AddRoom(RoomLegos.WaterRoomDown());
                }
                index++;

                if (rand == index)
                {
                    AddRoom(RoomLegos.Hill());
                }
                index++;

                if (rand == index)
                {
                    AddRoom(RoomLegos.HillDown());
                }
                index++;
            }
        }

        AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerExit));

        SpawnGeometry(LegoCell.SOLID, true);

        // (length + 1)·10 lightables, for example 40 at difficulty 2.
        for (int i = 0; i < (length + 1) * 10; i++)
        {
            Instantiate(lightablePrefab, RandomPosition("air"), Quaternion.identity);
        }

        CreateWater();

        // At difficulty 2 this is 3·3·0.5 = 4.5, which Mathf.RoundToInt rounds to the even 4; that
        // gives 12 air agents, and the integer length / 2 gives 1 roof and 1 wall agent.
        int agentCount = Mathf.RoundToInt(length * (CurrentLevel.DIFFICULTY + 1) * 0.5f);

        SpawnMissingGear();

        SpawnGroundAgents(agentCount);

        SpawnAirAgents(agentCount * 3);

        SpawnRoofAgents(length / 2);

        SpawnWallAgents(length / 2);

        SpawnRewards();

        // Blueberries appear only at difficulty 4.
        if(CurrentLevel.DIFFICULTY == 4)
        {
            SpawnBlueberries();
        }

        MusicBrain.Play("fish_WORLD");

        CurrentLevel.SetOrtho(16);

        God.SetRichPresence("rich_in_water");

        SFXBrain.SetWaterWorld();
    }

    void CreateWater()
    {
        // The water spans six times the level width and 1000 units of height, centred on a random
        // air position.
        Vector2 scale = new Vector2(WIDTH * 6f, 1000f);

        Instantiate(waterPrefab, RandomPosition("air"), Quaternion.identity).transform.localScale = new Vector3(scale.x, scale.y, 1);
    }
}
