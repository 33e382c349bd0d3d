/*
 * Builds and runs a short demo level. Generate lays out a start room, 4 to 8 random rooms
 * depending on difficulty, and an exit. It then either spawns missing gear and zeroes difficulty,
 * or fills the populator with random air and ground enemy picks and spawns them. Update watches
 * the player count: while anyone lives the message is hidden. When all players are gone, the level
 * is wiped once, the camera goes to the Butthole after 1.25 s, and a bobbing thank-you message
 * shows until a player returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteamDemoLevel : LegoAssembler
{
    public List<GameObject> airBaddies = new List<GameObject>();
    public List<GameObject> groundBaddies = new List<GameObject>();

    SkrivaObject infoText;
    DoubleSine dsine;

    bool playerBeenAlive;

    Butthole butthole;
    float cameraResetDelay;

    public override void Generate()
    {
        base.Generate();
        GameSettings.IMMEDIATE_QUIT = true;

        AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerStart));
        // Difficulty is clamped to 0..4 and then 4 is added: difficulty 2 gives 6 rooms, and
        // difficulty 9 gives 8.
        int roomCount = Mathf.Clamp(CurrentLevel.DIFFICULTY, 0, 4) + 4;
        // roomKinds is fixed for the whole level, so only that many room kinds from the start of the
        // chain below can appear: 1 means plain rooms only, 5 excludes Fall.
        int roomKinds = Random.Range(1, 6);

        for (int i = 0; i < roomCount; i++)
        {
            // id walks the chain in step with setRoom, and setRoom is always below 5, so exactly
            // one room is added per pass.
            int id = 0;
            int setRoom = Random.Range(0, roomKinds);
            if (setRoom == id) AddRoom(RoomLegos.Room(LegoCell.BlockType.empty));
            id++;
            if (setRoom == id) AddRoom(RoomLegos.TallRoom(LegoCell.BlockType.empty));
            id++;
            if (setRoom == id) AddRoom(RoomLegos.Donut());
            id++;
            if (setRoom == id) AddRoom(RoomLegos.DonutDown());
            id++;
            if (setRoom == id) AddRoom(RoomLegos.Climb());
            id++;
            if (setRoom == id) AddRoom(RoomLegos.Fall());
            id++;
        }

        AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerExit));
        SpawnGeometry(LegoCell.SOLID, true);
        Spawner.Reset();
        SpawnDressing(roomCount);

        if (CurrentLevel.GUN_MISSING
            || CurrentLevel.HEAD_MISSING
            || CurrentLevel.BACKPACK_MISSING)
        {
            print("gear was missing.");
            SpawnMissingGear();
            // When gear was missing no enemies are spawned, and difficulty drops to 0.
            CurrentLevel.DIFFICULTY = 0;
        }
        else if (God.IKKS.Count > 0)
        {
            print("trying to spawn enemies in steam demo");
            // Difficulty 3 asks for 6 ground and 6 air agents.
            int baddyAmount = CurrentLevel.DIFFICULTY * 2;

            {
                // Integer Random.Range excludes the upper bound, so 1 to Count − 1 picks are made,
                // or 1 pick when Count is 1. Picks are drawn with replacement, so a prefab can be
                // listed more than once.
                int airPicks = Random.Range(1, this.airBaddies.Count);
                for (int i = 0; i < airPicks; i++)
                {
                    int id = Random.Range(0, this.airBaddies.Count);
                    populator.airEnemies.Add(this.airBaddies[id]);
                }
            }

            {
                int groundPicks = Random.Range(1, this.groundBaddies.Count);
                for (int i = 0; i < groundPicks; i++)
                {
                    int id = Random.Range(0, this.groundBaddies.Count);
                    populator.groundEnemies.Add(this.groundBaddies[id]);
                }
            }

            SpawnGroundAgents(baddyAmount);
            SpawnAirAgents(baddyAmount);
            if (Uhh.Chance(50))
                SpawnRoofAgents(roomCount / 2);
            if (Uhh.Chance(50))
                SpawnWallAgents(roomCount / 2);

            CurrentLevel.DIFFICULTY = CurrentLevel.DIFFICULTY;
        }
        MusicBrain.Play("death_WORLD");
        SFXBrain.SetDeathWorld();
        CurrentLevel.SetOrtho(15);
        ColorScheme.SetCavesColors();

        CurrentLevel.FREE_RESPAWN = true;

        butthole = GameObject.FindObjectOfType<Butthole>();

        infoText = Skriva.CreateTextCentered();
        infoText.AddShadow();
        dsine = new DoubleSine();

        GameSettings.DEBUGGING = false;
    }

    void Update()
    {
        if (God.IKKS.Count > 0)
        {
            playerBeenAlive = true;
            // A negative delay keeps the camera handoff idle until WipeLevel sets it.
            cameraResetDelay = -1;
            infoText.TEXT = "";
            return;
        }

        // WipeLevel clears playerBeenAlive, so the wipe runs once per death rather than every
        // frame.
        if (playerBeenAlive)
            WipeLevel();

        if (cameraResetDelay > 0)
        {
            cameraResetDelay -= Time.deltaTime;
            if (cameraResetDelay <= 0)
            {
                // Reached only on the frame the delay crosses zero, so the camera is grabbed once
                // per wipe.
                butthole.GrabCamera();
            }
        }

        string txt = "thank you for trying this teaser demo thingy for GONNER2!";
        txt += "\nit's coming out on the 22nd of October, 2020";
        txt += "\nif you like it, please take care of yourself \nand tell someone close to you that you love them.";
        txt += "\nlife is short and mysterious.";
        txt += "\nit's going to be okay.";

        infoText.TEXT = txt;
        infoText.POS = CameraBrain.POS + dsine.Dir(0) * 0.25f;
        infoText.SetColor(ColorScheme.BULLET_PURE);
        infoText.ROT = Mathf.Sin(dsine.sine1) * 0.5f;
        infoText.SetFontsize(infoText.Fontsize());
        infoText.GUI.alignment = TMPro.TextAlignmentOptions.Bottom;

        // Cleared after all the styling so the message stays hidden while the game is paused.
        if (GameSettings.GAMEPAUSED)
            infoText.TEXT = "";

        dsine.Update(Time.deltaTime);
    }

    void WipeLevel()
    {
        for (int i = 0; i < God.ENEMIES.Count; i++)
            God.ENEMIES[i].Die();

        // Resetting difficulty lets the level start over at its easiest once a player returns.
        CurrentLevel.DIFFICULTY = 0;

        ColorScheme.White();
        Spawner.Reset();

        playerBeenAlive = false;
        cameraResetDelay = 1.25f;
    }
}
