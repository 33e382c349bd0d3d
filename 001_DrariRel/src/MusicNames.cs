/*
 * Holds, as compile-time string constants, the track names used to request music, on a
 * MonoBehaviour that adds no behaviour of its own. Some values are shared: tutorialLevel and
 * friendRoom both hold "dude_ROOM", so either one selects the same track.
 */
using UnityEngine;

public class MusicNames : MonoBehaviour
{
	public const string introScreen = "menuIntro";

	public const string menu = "menu";

	public const string boneWorld = "bone_WORLD";

	public const string endClimb = "endclimb";

	public const string cavesWorld = "caves_WORLD";

	public const string waterWorld = "fish_WORLD";

	public const string gutsWorld = "gut_WORLD";

	public const string robotWorld = "robot_WORLD";

	public const string deathWorld = "death_WORLD";

	public const string cavesBoss = "caves_BOSS";

	public const string robotBoss = "robot_BOSS";

	public const string waterBoss = "fish_BOSS";

	public const string gutsBoss = "gut_BOSS";

	public const string deathBoss = "death_BOSS";

	public const string tutorialLevel = "dude_ROOM";

	public const string deathsLair = "death_LAIR";

	public const string friendRoom = "dude_ROOM";

	public const string partyZone = "party_ZONE";

	public const string shop = "shop";

	public const string levelSelect = "weirdVibes";
}
