/*
 * Assembles a guts level whose length and enemy counts grow with CurrentLevel.DIFFICULTY. It lays
 * a start room, a breakable shallow room, then per pass a random room plus a breakable room, and
 * finally the exit. Afterwards it spawns geometry, gear, dressing, agents and rewards, then sets
 * the music, camera, colors, sound set and rich presence.
 */
using UnityEngine;

public class GutsLevel : LegoAssembler
{

    /// <summary>
    /// Builds the level from LEGO rooms and spawns its contents
    /// </summary>  
    public override void Generate()
    {
        base.Generate();


        AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerStart));
        AddRoom(RoomLegos.ShallowRoom(LegoCell.BlockType.breakable));

        int sprawl = CurrentLevel.DIFFICULTY + 2;
        // Fringe holds when difficulty is a multiple of 3. Pass i == 3 then adds a secret room, up
        // or down at even odds, in place of the usual pair. That pass exists only when sprawl
        // exceeds 3, so at difficulty 0 (sprawl 2) no secret room appears.
        bool fringe = CurrentLevel.DIFFICULTY % 3 == 0;
        
        //+++ for stuff:
        for (int i = 0; i < sprawl; i++)
        {
            if (i == 3 && fringe == true)
            {
                if(Uhh.Chance(50))
                    AddRoom(RoomLegos.CaveSecretRoomUp(LegoCell.BlockType.empty));
                else
                    AddRoom(RoomLegos.CaveSecretRoomDown(LegoCell.BlockType.empty));
            }
            else
            {
                int option = 0;
                // spin is 0 to 4, so exactly one of the five rooms is added, always followed by a
                // breakable shallow or under room.
                int spin = Random.Range(0, 5);

                if (spin == option) AddRoom(RoomLegos.Room(LegoCell.BlockType.empty));
                option++;

                if (spin == option) AddRoom(RoomLegos.RoomDown(LegoCell.BlockType.empty));
                option++;

                if (spin == option) AddRoom(RoomLegos.Climb());
                option++;

                if (spin == option) AddRoom(RoomLegos.Donut());
                option++;

                if (spin == option) AddRoom(RoomLegos.DonutDown());
                option++;

                if(Uhh.Chance(50))
                    AddRoom(RoomLegos.ShallowRoom(LegoCell.BlockType.breakable));
                else
                    AddRoom(RoomLegos.RoomUnder(LegoCell.BlockType.breakable));
            }
        }
        //---
        AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerExit));

        SpawnGeometry(LegoCell.SOLID, true, true);
        SpawnMissingGear();
        SpawnDressing(sprawl);
        // Example: difficulty 2 gives sprawl 4 and odds = round(4 * 3 * 0.5) = 6. That yields 6
        // ground agents, 9 air agents, 2 roof agents and 0 wall agents.
        int odds = Mathf.RoundToInt(sprawl * (CurrentLevel.DIFFICULTY + 1) * 0.5f);
        SpawnGroundAgents(odds);
        SpawnAirAgents(Mathf.RoundToInt(odds*1.5f));
        SpawnRoofAgents(sprawl/2);
        SpawnWallAgents(sprawl/5);
        SpawnRewards();
        if (CurrentLevel.DIFFICULTY == 4)
        {
            SpawnBlueberries();
        }

        MusicBrain.Play("gut_WORLD");

        CurrentLevel.SetOrtho(16);
        ColorScheme.SetGutsColors();
        SFXBrain.SetGutsWorld();
        God.SetRichPresence("rich_in_guts");
    }

}//*************************************************** END OF FILE
