/*
 * Plays whole runs: the level-select snake and the chain it builds, bosses and key ghosts, the
 * lair door, the extra arena, coin tunnel, shop, death with debt and game over, highscores and the
 * ending scenes. The constructor starts a new game if an earlier test left the game over, then
 * turns on debugging and CANT_DIE; the death test clears CANT_DIE for itself. Most tests use Enter
 * to load a scene from the main menu and join player 0, and each test that raises
 * BOSS_EYES_FOLLOWING sets it back to 0 at its end.
 */
using System.Linq;
using DrariRel;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// A run: level select and the chain, bosses, the lair door, bonus rooms, shop, death and
/// continue, game over, the ending (J11, J12, J19-J25, J35-J37).
/// </summary>
public class RunTests
{
    public RunTests()
    {
        Game.Start();
        if (GameSettings.GAMEOVER) GameSettings.NewGame();
        GameSettings.DEBUGGING = true;
        GameSettings.CANT_DIE = true;
    }

    static Agent Enter(string scene)
    {
        Game.ToMainMenu();
        Game.Load(scene);
        Agent player = Game.Join();
        Loop.Frames(20);
        return player;
    }

    [Fact]
    public void LevelSelectSnakeStartsTheWorldChain()
    {
        Agent player = Enter("MiniLevelSelect");
        // The level select has several snakes; the caves one is picked by its customLevel, and the
        // player is put one unit above it before feeding.
        SnakeHead caves = Object.FindObjectsOfType<SnakeHead>().First(s => s.customLevel == "caves");
        string log = Game.Log(() =>
        {
            player.POS = caves.GetComponent<Agent>().POS + Vector2.up;
            Game.Feed(player, caves);
            Loop.Until(() => Game.Scene == "caves", 900);
        });
        Assert.Contains("loading caves", log);
        // The chain opens with three plain caves levels, then the extra level, coin tunnel, shop,
        // boss and friend level.
        Assert.Equal(new[] { "caves", "caves", "caves", "cavesExtraLevel", "coinTunnel", "miniShop", "cavesboss", "friendLevel" },
            Object.FindObjectOfType<GameProgression>().nextLevels.Take(8));
    }

    [Fact]
    public void ExtraLevelIsKeptOnlyForComboTenOrMore()
    {
        Game.ToMainMenu();
        GameProgression.CreateChain("robotlands");
        // Each chain gives the world four times; the fifth pick depends on the combo: level 0
        // skips the extra level for the coin tunnel, level 10 keeps it.
        for (int i = 0; i < 4; i++) Assert.Equal("robotlands", GameProgression.NextLevel());
        God.COMBO.level = 0;
        Assert.Equal("coinTunnel", GameProgression.NextLevel());
        GameProgression.CreateChain("robotlands");
        for (int i = 0; i < 4; i++) GameProgression.NextLevel();
        God.COMBO.level = 10;
        Assert.Equal("robotlandsExtraLevel", GameProgression.NextLevel());
        God.COMBO.Reset();
    }

    [Fact]
    public void BossDiesWithScoreAchievementAndAKeyGhost()
    {
        Agent player = Enter("cavesboss");
        GameSettings.BOSS_EYES_FOLLOWING = 0;
        Agent boss = Object.FindObjectOfType<BossDeath>().boss;
        int score = player.IKK.STATS.Val(IkkStats.score);
        string log = Game.Log(() =>
        {
            // Hurting the boss by its whole HP kills it in one hit; 1200 frames are allowed for
            // the key ghost to appear.
            boss.Hurt(player, boss.HP);
            Loop.Until(() => God.KEY_GHOSTS.Count == 1, 1200);
        });
        Assert.Contains("'beatCaveBoss'", log);
        Assert.Equal(1, GameSettings.BOSS_EYES_FOLLOWING);
        Assert.True(player.IKK.STATS.Val(IkkStats.score) > score);
        Assert.True(CurrentLevel.CANENTERSNAKES);
        GameSettings.BOSS_EYES_FOLLOWING = 0;
    }

    [Fact]
    public void SkullDoorOpensForThreeKeyGhostsAndStartsTheDeathWorld()
    {
        GameSettings.BOSS_EYES_FOLLOWING = 3;
        Agent player = Enter("deathslair");
        Assert.Equal(3, God.KEY_GHOSTS.Count);
        string log = Game.Log(() =>
        {
            for (int i = 0; i < 40 && !GameSettings.LOADINGLEVEL; i++)
                Game.Axis(0, "hori", player.POS.x < 6 ? 1 : -1, 20);
            Loop.Frames(300);
        });
        Assert.Contains("loading deathworld", log);
        Assert.Contains("deathbosscorridor", Object.FindObjectOfType<GameProgression>().nextLevels);
        // Loading deathworld directly logs that it goes on to deathbosscorridor and ends there
        // with no load still pending.
        log = Game.Log(() => World.Load("deathworld"));
        Assert.Contains("going on to 'deathbosscorridor'", log);
        Assert.Equal("deathbosscorridor", Game.Scene);
        Assert.False(GameSettings.LOADINGLEVEL);
        GameSettings.BOSS_EYES_FOLLOWING = 0;
    }

    [Fact]
    public void DeathBossFiresAKnifeThatReachesThePlayer()
    {
        Agent player = Enter("deathbosscorridor");
        DeathKnife[] knives = Object.FindObjectsOfType<DeathKnife>();
        // The knives are collected once on entry; the truth test on k drops any destroyed since,
        // and one must be shooting within 1.5 units of the player.
        Loop.Until(() => knives.Any(k => k && k.SHOOTING && (k.POS - player.POS).magnitude < 1.5f), 900);
    }

    [Fact]
    public void ExtraArenaRefillsWhenTheComboDropsAndOpensItsSnakeOnceEveryEnemyIsDead()
    {
        // A combo score is set before entering; once it is zeroed, the arena must hold more
        // enemies within 120 frames, none more than a unit below the floor's top.
        God.COMBO.score = 100;
        Agent player = Enter("cavesExtraLevel");
        Loop.Frames(60);
        Assert.False(CurrentLevel.CANENTERSNAKES);
        int enemies = Object.FindObjectsOfType<Enemy>().Length;
        Assert.NotEqual(0, enemies);
        God.COMBO.score = 0;
        Loop.Frames(120);
        Enemy[] refilled = Object.FindObjectsOfType<Enemy>();
        Assert.True(refilled.Length > enemies);
        Assert.DoesNotContain(refilled, e => e.agent.POS.y < -1); // the floor's top is at 0
        // Up to ten rounds of 999 damage to every enemy, each round re-reading the scene so
        // enemies spawned since are hit too, until the snake opens.
        for (int round = 0; round < 10 && !CurrentLevel.CANENTERSNAKES; round++)
        {
            foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) e.agent.Hurt(player, 999);
            Loop.Frames(60);
        }
        Assert.True(CurrentLevel.CANENTERSNAKES);
    }

    [Fact]
    public void CoinTunnelPaysTheComboOutInCoins()
    {
        Game.ToMainMenu();
        God.COMBO.Reset();
        God.COMBO.level = 3;
        Game.Load("coinTunnel");
        Game.Join();
        Loop.Until(() => God.COMBO.level == 0, 900);
        // Combo level 3 must pay out as at least three coins by the time the combo reaches 0.
        Assert.True(Object.FindObjectsOfType<Coin>().Length >= 3);
    }

    [Fact]
    public void ShopSellsForBackpackCoinsRefusesThePoorAndGivesToFreeBuyers()
    {
        Agent player = Enter("miniShop");
        // A head and a backpack are spawned at the player's feet; the backpack holds the coins
        // that buying spends.
        foreach (GameObject gear in new[] { Spawner.STANDARD_HEAD, Spawner.BACKPACK }) God.SpawnAgent(gear, player.POS);
        Loop.Until(() => player.IKK.BACKPACK && player.IKK.HEAD, 300);
        SaleItem[] items = Object.FindObjectsOfType<SaleItem>();
        SaleItem item = items.First();
        // Buy stands the player one unit below the item for 30 frames, presses drop, then waits
        // 10; a sale shows as a new subject on the stand.
        void Buy()
        {
            player.POS = item.POS + Vector2.down;
            Loop.Frames(30);
            Game.Press(0, "drop");
            Loop.Frames(10);
        }

        // With no coins the item stays; with 99 it sells and the coins drop; a free buyer gets a
        // still-stocked item and keeps every coin.
        player.IKK.BACKPACK.COINS = 0;
        Agent wares = item.subject;
        Buy();
        Assert.Equal(wares, item.subject);

        player.IKK.BACKPACK.COINS = 99;
        Buy();
        Assert.NotEqual(wares, item.subject);
        Assert.True(player.IKK.BACKPACK.COINS < 99);

        item = items.First(i => i.subject != null);
        player.IKK.freeBuy = true;
        int coins = player.IKK.BACKPACK.COINS;
        wares = item.subject;
        Buy();
        Assert.NotEqual(wares, item.subject);
        Assert.Equal(coins, player.IKK.BACKPACK.COINS);
        player.IKK.freeBuy = false;
    }

    [Fact]
    public void GutsBossEyesCryTearsAfterEachHit()
    {
        Agent player = Enter("gutslandboss");
        Agent face = Object.FindObjectOfType<GutsFace>().AGENT;
        // Tears are told apart by instance ID, so the second hit's tears can be separated from
        // those still flying from the first.
        int[] Tears() => Object.FindObjectsOfType<Bullet>().Where(b => b.name.StartsWith("tear")).Select(b => b.GetInstanceID()).ToArray();
        face.Hurt(player);
        Loop.Until(() => Tears().Length > 0, 90);
        // Hit again while the eyes still cry from the first hit: the tear spiral starts over.
        Loop.Frames(240);
        // Snapshot of the tears in flight 240 frames after the first hit; a new one must appear
        // within 90 frames of the second.
        int[] before = Tears();
        face.Hurt(player);
        Loop.Until(() => Tears().Except(before).Any(), 90);
    }

    [Fact]
    public void FriendLevelIsCalm()
    {
        Enter("friendLevel");
        Assert.True(CurrentLevel.IsCHILL);
        Assert.True(CurrentLevel.IsFRIENDLY);
    }

    [Fact]
    public void DeadPlayerPaysBackpackCoinsToComeBackElseTheGameIsOver()
    {
        GameSettings.CANT_DIE = false;
        Agent player = Enter("caves");
        // The level's enemies are removed so only the test's Die calls end the player; the
        // backpack gets 40 coins to pay with.
        foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) Object.Destroy(e.gameObject);
        God.SpawnAgent(Spawner.BACKPACK, player.POS);
        Loop.Until(() => player.IKK.BACKPACK, 300);
        Loop.Frames(10);
        player.IKK.BACKPACK.COINS = 40;
        player.IKK.Die();
        Loop.Frames(120);
        Assert.True(PlayerDeathBrain.HAS_DEBT);
        // Holding jump pays the debt, allowing up to 1800 frames; then up to ten jump presses
        // bring the player back, and the game must not be over.
        ReInput.players.GetPlayer(0).SetButton("jump", true);
        Loop.Until(() => !PlayerDeathBrain.HAS_DEBT, 1800);
        ReInput.players.GetPlayer(0).SetButton("jump", false);
        Loop.Frames(60);
        for (int i = 0; i < 10 && player.IKK.dead; i++) Game.Press(0, "jump");
        Loop.Until(() => !player.IKK.dead, 600);
        Assert.False(GameSettings.GAMEOVER);

        // Every backpack is emptied so the second death cannot pay; after three debug K presses,
        // game over and the highscore save must follow within 300 frames.
        foreach (Backpack bag in Object.FindObjectsOfType<Backpack>()) bag.COINS = 0;
        for (int i = 0; i < 3; i++) Game.Key(KeyCode.K);
        string log = Game.Log(() =>
        {
            player.IKK.Die();
            Loop.Until(() => GameSettings.GAMEOVER, 300);
            Loop.Frames(90);
        });
        Assert.Matches("you died|new highscore!!", Game.Screen);
        Assert.Contains("saved highscore list", log);
        log = Game.Log(() =>
        {
            Game.Press(0, "jump");
            Loop.Until(() => Game.Scene == "deathslair", 900);
            Loop.Frames(120);
        });
        // Jumping from game over goes to the lair without a second highscore save and clears the
        // game-over text.
        Assert.DoesNotContain("saved highscore list", log);
        Assert.DoesNotMatch("you died|new highscore!!", Game.Screen);
        Assert.True(ColorScheme.IN_DEATHSLAIR);
        Game.Join();
        GameSettings.CANT_DIE = true;
    }

    [Fact]
    public void BetterRunWithLessGearTakesTheTopHighscoreSlotWithOnlyItsOwnGear()
    {
        Game.ToMainMenu();
        int top = ScoreSaver.HIGHSCORE.Count > 0 ? ScoreSaver.HIGHSCORE[0].score : 0;
        void Run(int score, params int[] heads)
        {
            // Run builds a stand-alone stats object with the score and picked-up heads, waits a
            // frame, records it, then destroys it.
            IkkStats stats = new GameObject("run").AddComponent<IkkStats>();
            stats.AddTo(IkkStats.score, score);
            foreach (int head in heads) stats.AddToList(IkkStats.headsPickedUp, head, 0);
            Loop.Frames(1);
            ScoreSaver.UpdateHighscore(stats);
            Object.Destroy(stats.gameObject);
        }

        // With a top of 500 the runs score 501 with heads 1 and 2, then 502 with head 3; after
        // reloading the save, the top entry must list only head 3.
        Run(top + 1, 1, 2);
        Run(top + 2, 3);
        G2PlatformManager.Instance.LoadSaveData();
        Loop.Until(() => !Platform.Storage.IsBusy);
        Assert.Equal(new[] { 3 }, ScoreSaver.HIGHSCORE[0].heads);
    }

    [Fact]
    public void OneShotInTheEyeHurtsTheFinalBossOnceAndTheNextOpenEyeFires()
    {
        GameSettings.BOSS_EYES_FOLLOWING = 2;
        Agent player = Enter("deathboss2");
        FinalBoss boss = Object.FindObjectOfType<FinalBoss>();
        // Two eyes following give two key ghosts; both must be able to shoot before the first is
        // released.
        KeyGhost first = God.KEY_GHOSTS[0], second = God.KEY_GHOSTS[1];
        Loop.Until(() => first.CAN_SHOOT && second.CAN_SHOOT, 900);
        first.ReleaseHolding();
        Loop.Until(() => first.BEING_HELD, 120); // FindPlayer runs Setup, which hooks the eye again

        float hp = boss.AGENT.HP;
        first.agent.Hurt(player);
        // One shot into the eye takes exactly 42 from the boss's HP.
        Assert.Equal(hp - 42, boss.AGENT.HP);
        // The hit eye is disabled and cannot shoot, so the boss's first eye shot comes from the other.
        Bullet Shot() => Object.FindObjectsOfType<Bullet>().FirstOrDefault(b => b.OWNER == first.agent || b.OWNER == second.agent);
        Loop.Until(() => Shot() != null, 300);
        Assert.Equal(second.agent, Shot().OWNER);
        GameSettings.BOSS_EYES_FOLLOWING = 0;
    }

    [Fact]
    public void FinalBossDeathLeadsToTheEndClimbCreditsAndPartyZone()
    {
        Agent player = Enter("deathboss2");
        FinalBoss boss = Object.FindObjectOfType<FinalBoss>();
        string log = Game.Log(() =>
        {
            // At most 20 hits of 50 until the boss is dead; the ending climb must load within 3000
            // frames.
            for (int i = 0; i < 20 && !boss.DEAD; i++) boss.AGENT.Hurt(player, 50);
            Loop.Until(() => Game.Scene == "endclimb", 3000);
        });
        Assert.Contains("'beatFinalBoss'", log);

        Game.Load("credits");
        // The credits must leave by themselves within 6000 frames.
        Loop.Until(() => Game.Scene != "credits", 6000);

        Agent dancer = Enter("partyZone");
        PartyZone zone = Object.FindObjectOfType<PartyZone>();
        dancer.POS = zone.partyCollider.transform.position;
        Loop.Frames(120);
        // Standing on the party collider for 120 frames moves the camera's zoom target to 24,
        // within one decimal.
        Assert.Equal(24, CameraBrain.GetOrthoTarget(), 1);
    }

    [Fact]
    public void DemoLevelGeneratesAndTheArenaCountsHits()
    {
        Enter("SteamDemoLevel");
        Assert.NotEmpty(Object.FindObjectsOfType<Solid>());

        Agent first = Enter("arena");
        God.SpawnAgent(Spawner.STANDARD_HEAD, first.POS);
        Loop.Until(() => first.IKK.HEAD, 300);
        Agent second = Game.Join(1);
        Loop.Frames(90);
        // The arena runs with friendly fire on; a hit between the two players must change the
        // screen within five frames.
        Assert.True(GameSettings.FRIENDLYFIRE);
        string before = Game.Screen;
        first.Hurt(second);
        Loop.Frames(5);
        Assert.NotEqual(before, Game.Screen);
    }
}
