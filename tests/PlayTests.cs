/*
 * Plays levels through player 0's simulated pad and the debug keys, then checks the generated
 * world, stats, combo, HUD, music and camera. The constructor turns debugging on for keys such as
 * Backspace and K, and sets CANT_DIE; the headless-death test clears it only around its one hit.
 * Most tests go through Level, which opens a scene from the main menu, joins player 0 and arms it,
 * while Swallow and Game.Feed carry the player into the next level through the exit snake.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DrariRel;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level: generated levels, the tutorial chain, player control, combat, gear, combo and
/// HUD, music and camera (J10, J13-J18, J33, J34).
/// </summary>
public class PlayTests
{
    public PlayTests()
    {
        Game.Start();
        GameSettings.DEBUGGING = true;
        GameSettings.CANT_DIE = true;
    }

    /// <summary>A level of the world at the given difficulty, with player 0 in it, armed.</summary>
    static Agent Level(string scene, int difficulty)
    {
        Game.ToMainMenu();
        // Stored one below the wanted number, e.g. Level("caves", 3) sets 2 before the load.
        CurrentLevel.DIFFICULTY = difficulty - 1;
        Game.Load(scene);
        Agent player = Game.Join();
        Loop.Frames(30);
        Arm(player);
        return player;
    }

    /// <summary>Puts standard gear at the player's feet; the player picks it up by standing there.</summary>
    static void Arm(Agent player)
    {
        // Only missing pieces are spawned, at the player's own position, so nothing is doubled;
        // waiting up to 300 frames for all three fails the test if any pickup misses.
        foreach (GameObject gear in new[] { Spawner.STANDARD_GUN, Spawner.STANDARD_HEAD, Spawner.BACKPACK })
            if (!player.IKK.HasGear(gear.GetComponent<IkkGear>().type)) God.SpawnAgent(gear, player.POS);
        Loop.Until(() => player.IKK.GUN && player.IKK.HEAD && player.IKK.BACKPACK, 300);
    }

    /// <summary>
    /// Reads MusicBrain's private songname field by reflection, from the MusicBrain found in the
    /// scene.
    /// </summary>
    static string Song => (string)typeof(MusicBrain).GetField("songname", BindingFlags.NonPublic | BindingFlags.Instance)
        .GetValue(Object.FindObjectOfType<MusicBrain>());

    [Fact]
    public void GeneratedLevelHasGroundUnderTheEntranceAnExitDressingAndThePopulatorsEnemies()
    {
        Level("caves", 3);
        Butthole entrance = Object.FindObjectOfType<Butthole>();
        SnakeHead exit = Object.FindObjectOfType<SnakeHead>();
        Assert.True(Physics2D.Raycast(entrance.POS, Vector2.down, 20, God.SOLIDMASK));
        Assert.True(Physics2D.Raycast(exit.GetComponent<Agent>().POS, Vector2.down, 20, God.SOLIDMASK));
        Assert.True(Vector2.Distance(entrance.POS, exit.GetComponent<Agent>().POS) > 30);

        WorldPopulator populator = Object.FindObjectOfType<WorldPopulator>();
        var kinds = new[] { populator.groundEnemies, populator.airEnemies, populator.roofEnemies, populator.wallEnemies,
                populator.groundEnemiesHard, populator.airEnemiesHard, populator.roofEnemiesHard, populator.wallEnemiesHard }
            .SelectMany(l => l).Select(e => e.name + "(Clone)").ToHashSet();
        Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
        Assert.True(enemies.Length >= 5);
        Assert.All(enemies, e => Assert.Contains(e.name, kinds));
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "dressing(Clone)");
        Assert.Equal("caves_WORLD", Song);
    }

    /// <summary>The exit snake: to it with the debug key, into its mouth, and shut.</summary>
    static void Swallow()
    {
        // The level number is remembered so the wait can tell when the next level has begun and
        // the player is out of the snake, allowing 900 frames.
        int difficulty = CurrentLevel.DIFFICULTY;
        Agent player = God.IKKS[0];
        Game.Key(KeyCode.Backspace);
        Game.Feed(player, Object.FindObjectOfType<SnakeHead>());
        Loop.Until(() => CurrentLevel.DIFFICULTY != difficulty && !God.IKKS[0].SNAKEFOOD, 900);
    }

    [Fact]
    public void TutorialChainEndsInTheLairWithTheFlagSavedAndOneHud()
    {
        Game.ToMainMenu();
        // With the flag cleared, a single jump on the main menu leads into the tutorial.
        GameSettings.TUTORIAL_COMPLETED = false;
        Game.Press(0, "jump");
        Loop.Until(() => Game.Scene == "tutorial");
        Game.Join();
        Assert.Single(Object.FindObjectsOfType<GonnerGUI>());
        string log = Game.Log(() =>
        {
            for (int level = 1; level <= 4; level++)
            {
                Assert.Equal(level, CurrentLevel.DIFFICULTY);
                // Each tutorial level is walked right for 90 frames before swallowing, and the
                // level number must match the loop count, 1 to 4.
                Game.Axis(0, "hori", 1, 90);
                Swallow();
            }
        });
        Assert.Equal("deathslair", Game.Scene);
        Loop.Frames(60);
        // Exactly one text object showing the gun's ammo proves the HUD was not duplicated by the
        // four scene changes.
        Assert.Single(Object.FindObjectsOfType<SkrivaObject>(), t => t.TEXT == God.IKKS[0].IKK.GUN.ammo.ToString());
        Assert.Contains("[PROGRESS] Tutorial completed.", log);
        Assert.True(GameSettings.TUTORIAL_COMPLETED);
        Assert.Equal(1, Platform.PlayerPrefs.GetInt("tutorialCompleted", 0));
        // Cleared again so later tests start with the tutorial unplayed.
        GameSettings.TUTORIAL_COMPLETED = false;
    }

    [Fact]
    public void PlayerRunsJumpsDashesShootsAndDropsGear()
    {
        Agent player = Level("tutorial", 3);
        Ikk ikk = player.IKK;
        Loop.Until(() => player.RESOLVER.GROUNDED);
        int jumps = ikk.STATS.Val(IkkStats.jumps), dashes = ikk.STATS.Val(IkkStats.dashes), shots = ikk.STATS.Val(IkkStats.bulletsFired);

        Vector2 start = player.POS;
        Game.Axis(0, "hori", 1, 20);
        Assert.True(player.POS.x > start.x + 2);

        float ground = player.POS.y;
        Game.Press(0, "jump", 10);
        // Holding jump for ten frames must lift the player over a unit; the jump is counted once,
        // checked after landing.
        Assert.True(player.POS.y > ground + 1);
        Loop.Until(() => player.RESOLVER.GROUNDED);
        Assert.Equal(jumps + 1, ikk.STATS.Val(IkkStats.jumps));

        Game.Press(0, "dash");
        Loop.Frames(30);
        Assert.Equal(dashes + 1, ikk.STATS.Val(IkkStats.dashes));

        Game.Press(0, "shoot", 20);
        Assert.True(ikk.STATS.Val(IkkStats.bulletsFired) > shots);

        Game.Press(0, "drop");
        Loop.Frames(5);
        Assert.False(ikk.HasGear(IkkGear.GearType.head) && ikk.HasGear(IkkGear.GearType.gun) && ikk.HasGear(IkkGear.GearType.backpack));
    }

    /// <summary>An enemy of the level placed in front of the player, as the level would spawn it.</summary>
    static Agent EnemyAhead(Agent player, float distance)
    {
        // Uses the first air enemy of the current level's populator, spawned on the player's
        // right; two frames let it start.
        GameObject prefab = Object.FindObjectOfType<WorldPopulator>().airEnemies[0];
        Agent enemy = God.SpawnAgent(prefab, player.POS + Vector2.right * distance);
        Loop.Frames(2);
        return enemy;
    }

    [Fact]
    public void ShotEnemiesDieDropCoinsAndRaiseTheCombo()
    {
        Agent player = Level("caves", 2);
        // Removing the level's own enemies makes the spawned one the only kill that can raise the
        // count by one.
        foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) Object.Destroy(e.gameObject);
        Loop.Until(() => player.RESOLVER.GROUNDED);
        int kills = player.IKK.STATS.Val(IkkStats.kills);
        int score = God.COMBO.score;
        Agent enemy = EnemyAhead(player, 3);
        Player pad = ReInput.players.GetPlayer(0);
        for (int i = 0; i < 30 && !enemy.DEAD; i++)
        {
            // Each round re-aims the right stick at the enemy's current spot, fires for four
            // frames and waits ten, for at most 30 rounds; the sticks are zeroed afterwards so
            // later input starts neutral.
            Vector2 aim = (enemy.POS - player.POS).normalized;
            pad.SetAxis("horiright", aim.x);
            pad.SetAxis("vertright", aim.y);
            Game.Press(0, "shoot", 4);
            Loop.Frames(10);
        }
        pad.SetAxis("horiright", 0);
        pad.SetAxis("vertright", 0);
        Assert.True(enemy.DEAD);
        Assert.Equal(kills + 1, player.IKK.STATS.Val(IkkStats.kills));
        Assert.True(God.COMBO.score > score || God.COMBO.exp > 0);
        // Searches both God.AGENTS and the scene's agents for a dropped coin or ammo.
        Assert.Contains(God.AGENTS.Concat(Object.FindObjectsOfType<Agent>()), a => a.GetComponent<Coin>() != null || a.GetComponent<Ammo>() != null);
    }

    [Fact]
    public void AnEnemyHurtsAPlayerInsideItsBodyByTouch()
    {
        Agent player = Level("caves", 2);
        Agent enemy = EnemyAhead(player, 3);
        // The body collider is enlarged to 4 by 4, so 1.2 units from its centre is inside it; the
        // player is put back there on each of three frames.
        enemy.GetComponentInChildren<BoxCollider2D>().size = new Vector2(4, 4);
        int hurts = 0;
        player.onHurt += a => hurts++;
        for (int i = 0; i < 3; i++)
        {
            player.POS = enemy.POS + Vector2.right * 1.2f;
            Loop.Frames(1);
        }
        Assert.NotEqual(0, hurts);
    }

    [Fact]
    public void AHeadlessPlayerHurtByNoOneDies()
    {
        Game.ToMainMenu();
        Game.Load("tutorial");
        Agent player = Game.Join();
        Loop.Frames(30);
        Assert.False(player.IKK.HasGear(IkkGear.GearType.head));
        GameSettings.CANT_DIE = false;
        // Joined without gear, so the player has no head; CANT_DIE is cleared only for the hit and
        // restored even if Hurt throws.
        try { player.Hurt(null); }
        finally { GameSettings.CANT_DIE = true; }
        Assert.True(player.IKK.dead);
    }

    [Fact]
    public void AnIdleBatDriftsAtAFifthOfItsSpeedAndTheNearestIsFoundPastDestroyedOnes()
    {
        Agent player = Level("caves", 2);
        GameObject prefab = Object.FindObjectOfType<WorldPopulator>().airEnemies[0];
        // The level select is open and flat: the bat is on screen, beyond the 20 units at which it gives chase.
        Game.Load("MiniLevelSelect");
        Loop.Until(() => player.RESOLVER.GROUNDED);
        // 24 right and 8 up is about 25.3 units away, the square root of 640, so the bat starts
        // past its chase range.
        Agent bat = God.SpawnAgent(prefab, player.POS + new Vector2(24, 8));
        Loop.Frames(20);
        float fastest = 0;
        for (int i = 0; i < 600; i++)
        {
            Loop.Frames(1);
            fastest = Mathf.Max(fastest, bat.RESOLVER.VEL.magnitude);
        }
        // After twenty settling frames, the top speed over 600 frames must show some drift, at
        // least 0.1, and stay within a fifth of the floater's movespeed.
        Assert.InRange(fastest, 0.1f, 0.2f * ((ResolverFloater)bat.RESOLVER).movespeed);

        // A destroyed agent below the nearest in the list does not turn the search to another.
        Agent gone = God.SpawnAgent(prefab, player.POS + Vector2.up * 2);
        Agent near = God.SpawnAgent(prefab, player.POS + Vector2.up * 4);
        Object.Destroy(gone.gameObject);
        // After a frame, gone is destroyed yet still first in the list; Closest must pass over it
        // to near, four units above the player, and not pick the far bat.
        Loop.Frames(1);
        Assert.Same(near, God.Closest(new List<Agent> { gone, near, bat }, player, 100));
    }

    [Fact]
    public void TheCoinTunnelSnakeKeepsToTheFloorWhileASecondPlayerDropsIn()
    {
        Game.ToMainMenu();
        Game.Load("coinTunnel");
        Agent first = Game.Join();
        Loop.Until(() => first.RESOLVER.GROUNDED, 600);
        Game.Axis(0, "hori", 1, 60);
        // The snake has come down to the first player's height and never rises again.
        WaddleMovement snake = Object.FindObjectOfType<SnakeHead>().WADDLE;
        // The snake's height is taken after the first player has walked 60 frames; over 240 frames
        // while the second joins, its highest point must equal that to two decimals.
        float floor = snake.POS.y, highest = floor;
        Game.Join(1);
        for (int i = 0; i < 240; i++)
        {
            Loop.Frames(1);
            highest = Mathf.Max(highest, snake.POS.y);
        }
        Assert.Equal(floor, highest, 2);
    }

    [Fact]
    public void FriendlyFireDecidesWhetherPlayersHurtEachOther()
    {
        Agent player = Level("tutorial", 3);
        Agent other = Game.Join(1);
        Loop.Frames(30);
        GameSettings.FRIENDLYFIRE = false;
        // With friendly fire off a player's hit changes nothing; with it on, the test passes if HP
        // fell or the other player has no head left.
        float hp = other.HP;
        other.Hurt(player);
        Assert.Equal(hp, other.HP);
        GameSettings.FRIENDLYFIRE = true;
        other.Hurt(player);
        Assert.True(other.HP < hp || other.IKK.HEAD == null);
    }

    [Fact]
    public void NewGunUnlocksAndTheUnlockIsSaved()
    {
        Agent player = Level("tutorial", 3);
        // Locking all gear makes the shotgun new; drop while standing on it swaps it in, and the
        // saved flag is read after PrepareForSceneChange before everything is unlocked again.
        Spawner.LockAllGear();
        GameObject shotgun = Object.FindObjectOfType<Spawner>().guns.First(g => g.GetComponent<Gun>().gunType == Gun.GunType.shotgun);
        God.SpawnAgent(shotgun, player.POS);
        Loop.Frames(20);
        string log = Game.Log(() =>
        {
            Game.Press(0, "drop");
            Loop.Until(() => player.IKK.GUN && player.IKK.GUN.gunType == Gun.GunType.shotgun, 300);
        });
        Assert.Contains("unlocked shotgun", log);
        God.PrepareForSceneChange();
        Assert.Equal(1, Platform.PlayerPrefs.GetInt("shotgun", 0));
        Spawner.UnlockAllGear();
    }

    [Fact]
    public void KillsRaiseComboAndScoreAndTheTimerDropsIt()
    {
        Agent player = Level("caves", 1);
        God.COMBO.Reset();
        Loop.Frames(2);
        // K, a debug key, is pressed 50 times and must lift the combo to level 10 or more, with
        // the screen showing x followed by CUR_LEVEL.
        for (int i = 0; i < 50; i++) Game.Key(KeyCode.K);
        Assert.True(God.COMBO.level >= 10);
        Assert.True(God.COMBO.score > 0);
        Assert.Contains("x" + God.COMBO.CUR_LEVEL, Game.Screen);
        // Each drop shortens the next window, but never below the 2.5 s of the top level.
        float shortest = float.MaxValue;
        // Over up to 3000 frames the smallest window is tracked until the combo has fully dropped
        // to level 0.
        Loop.Until(() => { shortest = Mathf.Min(shortest, God.COMBO.TIMERMAX); return God.COMBO.level == 0; }, 3000);
        Assert.True(shortest >= 2.5f, "timer window shrank to " + shortest);
    }

    [Fact]
    public void LevelSetsMusicColoursAndTheCameraFollowsThePlayer()
    {
        Agent player = Level("tutorial", 3);
        Assert.Equal("dude_ROOM", Song);
        Assert.True(MusicBrain.IsPlaying());
        Game.Axis(0, "hori", 1, 90);
        Loop.Frames(60);
        // The tutorial plays dude_ROOM; after walking right 90 frames and resting 60, the camera
        // must be within 12 units of the player.
        Assert.True(Vector2.Distance(CameraBrain.POS, player.POS) < 12);
    }
}
