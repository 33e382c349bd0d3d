using DrariRel;
using UnityEngine;

public class CorridorLevel : LegoAssembler
{
	public override void Generate()
	{
		base.Generate();
		AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerStart));
		// Room count also scales the dressing and agent spawns below; air agents get twice this.
		int num = 7;
		for (int i = 0; i < num; i++)
		{
			int num2 = 0;
			// Random.Range with int bounds excludes the upper bound, so num3 is 0..4 and exactly
			// one of the five room kinds below matches per iteration.
			int num3 = Random.Range(0, 5);
			if (num3 == num2)
			{
				AddRoom(RoomLegos.Room(LegoCell.BlockType.empty));
			}
			num2++;
			if (num3 == num2)
			{
				AddRoom(RoomLegos.Climb());
			}
			num2++;
			if (num3 == num2)
			{
				AddRoom(RoomLegos.Fall());
			}
			num2++;
			if (num3 == num2)
			{
				AddRoom(RoomLegos.Hill());
			}
			num2++;
			if (num3 == num2)
			{
				AddRoom(RoomLegos.HillDown());
			}
			num2++;
		}
		AddRoom(RoomLegos.SpecialRoom(LegoCell.BlockType.playerExit));
		SpawnGeometry(LegoCell.SOLID);
		SpawnMissingGear();
		SpawnDressing(num);
		SpawnGroundAgents(num);
		SpawnAirAgents(num * 2);
		SpawnRoofAgents(num);
		SpawnWallAgents(num);
		CurrentLevel.SetChill(true);
		CurrentLevel.SetFriendly();
		MusicBrain.Play("dude_ROOM");
		// Difficulty 1 gives an ortho size of 16; Update then retargets the camera to 12 +
		// DIFFICULTY every frame.
		CurrentLevel.SetOrtho(14 + CurrentLevel.DIFFICULTY * 2);
		ColorScheme.SetDeathColors();
		CurrentLevel.FREE_RESPAWN = true;
		butthole = Object.FindObjectOfType<Butthole>();
		butthole.ROT = 225f;
		// The greeting only shows when no IKKS exist yet; LateUpdate clears it as soon as one
		// appears.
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
			int num = -1;
			bool flag = false;
			bool flag2 = false;
			bool flag3 = false;
			for (int i = 0; i < God.IKKS.Count; i++)
			{
				if (God.IKKS[i].IKK.BACKPACK != null)
				{
					flag = true;
				}
				if (God.IKKS[i].IKK.GUN != null && !flag2)
				{
					flag2 = true;
					num = i;
				}
				if (God.IKKS[i].IKK.HEAD != null)
				{
					flag3 = true;
				}
			}
			// Snakes can be entered only once some IKK carries a backpack, some carries a gun and
			// some wears a head item, not necessarily the same one.
			CurrentLevel.CANENTERSNAKES = flag && flag2 && flag3;
			// The shoot prompt follows the first IKK found holding a gun and stops once the timer
			// passes 7 seconds in total.
			if (flag2 && num > -1)
			{
				shootInstructionTimer += Time.deltaTime;
				if (shootInstructionTimer < 7f)
				{
					InputPrompt.Shoot(God.IKKS[num]);
				}
			}
		}
		if (CurrentLevel.DIFFICULTY == 1)
		{
			// With no IKK present the prompt is attached to the butthole agent instead.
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

	private float tutorialDelay = 15f;

	private float tutorialDelay2 = 3f;

	private float tutorialDelay3 = 5f;

	private void SnakeTutorial()
	{
		InputPrompt.Jump(butthole.AGENT);
	}

	private void JumpDashTutorial(Ikk ikk)
	{
		// Snake food waits its own 5 seconds before the jump prompt, separate from the 15 seconds
		// used otherwise.
		if (ikk.agent.SNAKEFOOD)
		{
			if (tutorialDelay3 > 0f)
			{
				tutorialDelay3 -= Time.deltaTime;
			}
			else
			{
				InputPrompt.Jump(ikk.agent);
			}
		}
		else
		{
			tutorialDelay -= Time.deltaTime;
			// Prompts stop once the player has jumped three times; dash prompts also stop after
			// three dashes and wait a further 3 seconds first.
			if (!(tutorialDelay > 0f) && ikk.STATS._jumps < 3)
			{
				if (ikk.resolver.CANJUMP)
				{
					InputPrompt.Jump(ikk.agent);
				}
				else if (ikk.STATS._dashes < 3)
				{
					if (tutorialDelay2 > 0f)
					{
						tutorialDelay2 -= Time.deltaTime;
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
		// Completion is recorded only on the difficulty 4 run, and only if every IKK is snake food
		// when the level is torn down.
		if (CurrentLevel.DIFFICULTY == 4 && !God.IKKS.Exists((Agent x) => !x.SNAKEFOOD))
		{
			Debug.Log("[PROGRESS] Tutorial completed.");
			GameSettings.TUTORIAL_COMPLETED = true;
			Spawner.SaveUnlockProgression();
		}
	}
}
