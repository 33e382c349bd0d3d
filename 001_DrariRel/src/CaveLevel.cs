/*
 * Builds a cave level: a start room, DIFFICULTY + 1 random middle rooms and an exit room. It then
 * places geometry, gear, dressing, enemies and rewards scaled by room count and difficulty.
 * Finally it sets cave music, sound, camera size and colors. base.Generate runs first.
 */
using UnityEngine;

public class CaveLevel : LegoAssembler
{
    public override void Generate()
    {
        base.Generate();

        AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerStart));

        int rooms = CurrentLevel.DIFFICULTY + 1;

        // A secret room needs difficulty divisible by 3 and at least three rooms for index 2 to
        // exist, so difficulty 0 gets none while 3 and 6 do.
        bool spawnsecret = CurrentLevel.DIFFICULTY % 3 == 0;

        for (int i = 0; i < rooms; i++)
        {
            if(i == 2 && spawnsecret)
            {
                if (Uhh.Chance(50))
                {
                    AddRoom(RoomLegos.CaveSecretRoomUp(LegoCell.BlockType.empty));
                }
                else
                {
                    AddRoom(RoomLegos.CaveSecretRoomDown(LegoCell.BlockType.empty));
                }
            }
            else
            {
                int n = 0;
                // Random.Range with ints excludes 7, so k is 0..6 and exactly one of the seven
                // layouts below matches, each with equal chance.
                int k = Random.Range(0, 7);
                if (k == n)
                {
                    AddRoom(RoomLegos.Room(LegoCell.BlockType.empty));
                }
                n++;
                if (k == n)
                {
                    AddRoom(RoomLegos.Donut());
                }
                n++;
                if (k == n)
                {
                    AddRoom(RoomLegos.DonutDown());
                }
                n++;
                if (k == n)
                {
                    AddRoom(RoomLegos.Climb());
                }
                n++;
                if (k == n)
                {
                    AddRoom(RoomLegos.Fall());
                }
                n++;
                if (k == n)
                {
                    AddRoom(RoomLegos.Hill());
                }
                n++;
                if (k == n)
                {
                    AddRoom(RoomLegos.HillDown());
                }
                n++;
            }
        }

        AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerExit));

        SpawnGeometry(LegoCell.SOLID, true, true);

        SpawnMissingGear();

        SpawnDressing(rooms);

        // At difficulty 3 there are 4 rooms: 4 × 4 × 0.7 = 11.2, rounded to 11 ground and 11 air
        // agents; roof and wall agents get 4 / 3 = 1 by integer division.
        int agentCount = Mathf.RoundToInt(rooms * (CurrentLevel.DIFFICULTY + 1) * 0.7f);

        SpawnGroundAgents(agentCount);

        SpawnAirAgents(agentCount);

        SpawnRoofAgents(rooms / 3);

        SpawnWallAgents(rooms / 3);

        SpawnRewards();

        // Blueberries spawn only at difficulty 4.
        if (CurrentLevel.DIFFICULTY == 4)
        {
            SpawnBlueberries();
        }

        MusicBrain.Play("caves_WORLD");
        SFXBrain.SetCaveWorld();
        CurrentLevel.SetOrtho(14);
        ColorScheme.SetCavesColors();
        God.SetRichPresence("rich_in_caves");
    }
}
