/*
 * Assembles a water level from a start room, a chain of randomly picked water rooms and an exit
 * room. It then spawns geometry, agents, gear and rewards, starts the music and sets the camera
 * size.
 */
using UnityEngine;

public class GravityWorld : LegoAssembler
{
	
    /// <summary>
    /// Builds the level from LEGO rooms and spawns its contents
    /// </summary>  
    public override void Generate()
    {
        base.Generate();

        AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerStart));

        int sprawl = CurrentLevel.DIFFICULTY + 1;
        sprawl = 5;
        
        //+++ for stuff:
		for (int i = 0; i < sprawl; i++)
		{
            int option = 0;
            // Integer Random.Range excludes the upper bound, so spin is 0, 1 or 2 and each pass
            // adds exactly one of the three rooms.
            int spin = Random.Range(0, 3);

            if (spin == option) AddRoom(RoomLegos.WaterRoom(LegoCell.BlockType.empty));
            option++;

            if (spin == option) AddRoom(RoomLegos.WaterDip(LegoCell.BlockType.empty));
            option++;

            if (spin == option) AddRoom(RoomLegos.WaterRoomDown(LegoCell.BlockType.empty));
            option++;
		}
		//---
		
		AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerExit));

        SpawnGeometry(LegoCell.SOLID, true, true);
        // With sprawl at 5 this spawns 10 ground and 10 air agents, and integer division gives 1
        // roof and 1 wall agent.
        SpawnGroundAgents(sprawl*2);
        SpawnAirAgents(sprawl*2);
        SpawnRoofAgents(sprawl/3);
        SpawnWallAgents(sprawl/3);
        SpawnMissingGear();
        SpawnRewards();

        MusicBrain.Play("FishMusic");
        
        CurrentLevel.SetOrtho(16);
    }

}//*************************************************** END OF FILE
