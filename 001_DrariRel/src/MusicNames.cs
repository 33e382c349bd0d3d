using UnityEngine;

// Token: 0x020003B4 RID: 948
public class MusicNames : MonoBehaviour
{
	// Token: 0x040018F3 RID: 6387
	public const string introScreen = "menuIntro";

	// Token: 0x040018F4 RID: 6388
	public const string menu = "menu";

	// Token: 0x040018F5 RID: 6389
	public const string boneWorld = "bone_WORLD";

	// Token: 0x040018F6 RID: 6390
	public const string endClimb = "endclimb";

	// Token: 0x040018F7 RID: 6391
	public const string cavesWorld = "caves_WORLD";

	// Token: 0x040018F8 RID: 6392
	public const string waterWorld = "fish_WORLD";

	// Token: 0x040018F9 RID: 6393
	public const string gutsWorld = "gut_WORLD";

	// Token: 0x040018FA RID: 6394
	public const string robotWorld = "robot_WORLD";

	// Token: 0x040018FB RID: 6395
	public const string deathWorld = "death_WORLD";

	// Token: 0x040018FC RID: 6396
	public const string cavesBoss = "caves_BOSS";

	// Token: 0x040018FD RID: 6397
	public const string robotBoss = "robot_BOSS";

	// Token: 0x040018FE RID: 6398
	public const string waterBoss = "fish_BOSS";

	// Token: 0x040018FF RID: 6399
	public const string gutsBoss = "gut_BOSS";

	// Token: 0x04001900 RID: 6400
	public const string deathBoss = "death_BOSS";

	// Token: 0x04001901 RID: 6401
	public const string tutorialLevel = "dude_ROOM";

	// Token: 0x04001902 RID: 6402
	public const string deathsLair = "death_LAIR";

	// Token: 0x04001903 RID: 6403
	public const string friendRoom = "dude_ROOM";

	// Token: 0x04001904 RID: 6404
	public const string partyZone = "party_ZONE";

	// Token: 0x04001905 RID: 6405
	public const string shop = "shop";

	// Token: 0x04001906 RID: 6406
	public const string levelSelect = "weirdVibes";
}
