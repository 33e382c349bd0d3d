/*
 * Builds a straight level from a start room, seven randomly picked rooms and an exit room. It then
 * spawns geometry, gear, dressing and agents in amounts scaled from the room count, and sets the
 * mood, music and zoom. Each frame it runs tutorial prompts based on CurrentLevel.DIFFICULTY. At 2
 * it allows snake entry only once players hold a backpack, a gun and a head. At 1 it nudges the
 * player to jump and dash. On destroy at difficulty 4, it saves the tutorial as completed if no
 * agent in God.IKKS lacks SNAKEFOOD, which includes the case where there are no agents.
 */
using DrariRel;
using UnityEngine;

public class CorridorLevel : LegoAssembler
{
	public override void Generate()
	{
		base.Generate();
		AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerStart));
		int roomCount = 7;
		for (int i = 0; i < roomCount; i++)
		{
			int kind = 0;
			// Random.Range with int bounds excludes the upper bound, so pick is 0..4 and exactly
			// one of the five room kinds below matches per iteration.
			int pick = Random.Range(0, 5);
			if (pick == kind)
			{
				AddRoom(RoomLegos.Room(LegoCell.BlockType.empty));
			}
			kind++;
			if (pick == kind)
			{
				AddRoom(RoomLegos.Climb());
			}
			kind++;
			if (pick == kind)
			{
				AddRoom(RoomLegos.Fall());
			}
			kind++;
			if (pick == kind)
			{
				AddRoom(RoomLegos.Hill());
			}
			kind++;
			if (pick == kind)
			{
				AddRoom(RoomLegos.HillDown());
			}
			kind++;
		}
		AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerExit));
		SpawnGeometry(LegoCell.SOLID);
		SpawnMissingGear();
		SpawnDressing(roomCount);
		SpawnGroundAgents(roomCount);
		// Air agents get twice the room count, which is 14 with seven rooms.
		SpawnAirAgents(roomCount * 2);
		SpawnRoofAgents(roomCount);
		SpawnWallAgents(roomCount);
		CurrentLevel.SetChill(true);
		CurrentLevel.SetFriendly();
		MusicBrain.Play("dude_ROOM");
		// Difficulty 2 starts the ortho size at 18. Update then steers the camera toward 12 +
		// difficulty, which is 14 for that difficulty.
		CurrentLevel.SetOrtho(14 + CurrentLevel.DIFFICULTY * 2);
		ColorScheme.SetDeathColors();
		CurrentLevel.FREE_RESPAWN = true;
		butthole = Object.FindObjectOfType<Butthole>();
		butthole.ROT = 225f;
		// The demo greeting appears only when the level starts with no player agents. LateUpdate
		// keeps it on the camera and clears it once an agent appears.
		if (God.IKKS.Count == 0 && Platform.Features.IsDemoBuild)
		{
			infoText = Skriva.CreateText();
			infoText.TEXT = "hello welcome to demo";
			infoText.AddShadow();
			hasText = true;
		}
	}

	protected Butthole butthole;

	private SkrivaObject infoText;

	private bool hasText;

	private float shootInstructionTimer;

	private void Update()
	{
		CameraBrain.SetOrthoTarget(12 + CurrentLevel.DIFFICULTY);
		if (CurrentLevel.DIFFICULTY == 2)
		{
			int gunHolder = -1;
			bool hasBackpack = false;
			bool hasGun = false;
			bool hasHead = false;
			// Each flag is set if any agent has that item, so the backpack, gun and head may be on
			// different agents. gunHolder is the first agent found with a gun.
			for (int i = 0; i < God.IKKS.Count; i++)
			{
				if (God.IKKS[i].IKK.BACKPACK != null)
				{
					hasBackpack = true;
				}
				if (God.IKKS[i].IKK.GUN != null && !hasGun)
				{
					hasGun = true;
					gunHolder = i;
				}
				if (God.IKKS[i].IKK.HEAD != null)
				{
					hasHead = true;
				}
			}
			CurrentLevel.CANENTERSNAKES = hasBackpack && hasGun && hasHead;
			if (hasGun && gunHolder > -1)
			{
				// The shoot prompt shows during the first 7 seconds of gun holding, counted across
				// frames. This timer is never reset here, so it runs out once per level instance.
				shootInstructionTimer += Time.deltaTime;
				if (shootInstructionTimer < 7f)
				{
					InputPrompt.Shoot(God.IKKS[gunHolder]);
				}
			}
		}
		if (CurrentLevel.DIFFICULTY == 1)
		{
			if (God.IKKS.Count > 0)
			{
				JumpDashTutorial(God.IKKS[0].IKK);
			}
			else
			{
				SnakeTutorial();
			}
		}
	}

	private void LateUpdate()
	{
		if (!hasText)
		{
			return;
		}
		if (God.IKKS.Count > 0)
		{
			infoText.TEXT = "";
			hasText = false;
		}
		else
		{
			infoText.POS = CameraBrain.POS;
		}
	}

	private float jumpPromptDelay = 15f;

	private float dashPromptDelay = 3f;

	private float snakeFoodPromptDelay = 5f;

	private void SnakeTutorial()
	{
		InputPrompt.Jump(butthole.AGENT);
	}

	private void JumpDashTutorial(Ikk ikk)
	{
		// Once the player is snake food, a jump prompt appears after a 5 second delay.
		if (ikk.agent.SNAKEFOOD)
		{
			if (snakeFoodPromptDelay > 0f)
			{
				snakeFoodPromptDelay -= Time.deltaTime;
			}
			else
			{
				InputPrompt.Jump(ikk.agent);
			}
		}
		else
		{
			jumpPromptDelay -= Time.deltaTime;
			// After 15 seconds, prompts show only while the player has made fewer than 3 jumps. If
			// jumping is not possible at that moment, a dash prompt follows after a further 3
			// seconds, unless 3 dashes are already done.
			if (!(jumpPromptDelay > 0f) && ikk.STATS._jumps < 3)
			{
				if (ikk.resolver.CANJUMP)
				{
					InputPrompt.Jump(ikk.agent);
				}
				else if (ikk.STATS._dashes < 3)
				{
					if (dashPromptDelay > 0f)
					{
						dashPromptDelay -= Time.deltaTime;
					}
					else if (ikk.CAN_DASH)
					{
						InputPrompt.Dash(ikk.agent);
					}
				}
			}
		}
	}

	private void OnDestroy()
	{
		if (CurrentLevel.DIFFICULTY == 4 && !God.IKKS.Exists((Agent x) => !x.SNAKEFOOD))
		{
			Debug.Log("[PROGRESS] Tutorial completed.");
			GameSettings.TUTORIAL_COMPLETED = true;
			Spawner.SaveUnlockProgression();
		}
	}
}
