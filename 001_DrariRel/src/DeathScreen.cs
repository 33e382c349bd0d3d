/*
 * Shows the game-over message, total score and time around the camera, and waits for any player's
 * jump press to load the deaths-lair level. Start stores the single instance that every static
 * member reads, and the score and time texts are created in the first Update, so GameOver needs
 * both to have run. GameOver saves stats, totals scores through SubmitScore, sets the input delay
 * and text parameters, and starts the dead music. A jump press stops that music. Outside game
 * over, Update parks the score and time texts off-screen, and it hides all three texts while a
 * menu is open.
 */
using DrariRel;
using TMPro;
using UnityEngine;

public class DeathScreen : MonoBehaviour {

    /// <summary>
    /// Assigned in Start; every static member dereferences it.
    /// </summary>
    static DeathScreen inst;

    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); } 
    }
    SkrivaObject text;
    SkrivaObject scoreText;
    SkrivaObject timeText;

    DoubleSine dsine;

    SFXCell while_dead_sfx;

    bool multiplayer;

    int kills;
    int time;
    int levels;
    int score;
    int jumps;
    int dashes;
    int headbops;

    /// <summary>
    /// True once the delay set by GameOver or by an open menu has counted down.
    /// </summary>
    public static bool ALLOW_INPUT {
        get{ 
            return inst.inputDelay <= 0;
        }
    }
    float inputDelay;
    
    void Start() {
        dsine = new DoubleSine();

        inst = this;
    }

    void CreateText() {
        text = Skriva.CreateText();
        text.SetFontsize(64);
        text.SetAlignment(TextAlignmentOptions.Center);
        text.AddShadow();

        scoreText = Skriva.CreateText();
        scoreText.SetFontsize(58);
        scoreText.SetAlignment(TextAlignmentOptions.Center);
        scoreText.AddShadow();
        scoreText.TEXT = "points_x";
        // The text holds a localization key. GameOver calls OnLocalize to refresh it once the
        // score and time parameters are set.
        scoreText.gameObject.AddComponent<I2.Loc.Localize>();

        timeText = Skriva.CreateText();
        timeText.SetFontsize(58);
        timeText.SetAlignment(TextAlignmentOptions.Center);
        timeText.AddShadow();
        timeText.TEXT = "time_x";
        timeText.gameObject.AddComponent<I2.Loc.Localize>();
    }

    void Update() {
        if (text == null) {
            CreateText();
        }

        if (GameSettings.IN_MENU || GameSettings.IN_CONFIRMATION_MENU) {
            // An open menu holds the delay at 0.1 s and makes the texts invisible, so jump is
            // ignored until 0.1 s after the menu closes.
            inputDelay = .1f;
            text.SetColorA(Color.clear, true);
            scoreText.SetColorA(Color.clear, true);
            timeText.SetColorA(Color.clear, true);
        }


        if (!GameSettings.GAMEOVER) {
            timeText.POS = God.NOWHERE;
            scoreText.POS= God.NOWHERE;
            return;
        }

        dsine.Update(Time.deltaTime);

        if (!GameSettings.IN_MENU && !GameSettings.IN_CONFIRMATION_MENU)
        {
            text.SetColor(ColorScheme.BULLET_PURE, true);
            scoreText.SetColor(ColorScheme.ENEMYBULLET_PURE, true);
            timeText.SetColor(ColorScheme.ENEMYBULLET_PURE, true);
        }
        


        float wobble = 0.1f;
        // The three texts sample the same wobble at offsets 0, 120 and 240 so that they sway out
        // of step with each other.
        text.POS = CameraBrain.POS + Vector2.up * 2 + dsine.Dir(0)* wobble;
        scoreText.POS = CameraBrain.POS + Vector2.down*1 + dsine.Dir(120) * wobble;
        if (GameSettings.SHOW_TIME) {
            timeText.POS = CameraBrain.POS + Vector2.down*3 + dsine.Dir(240) * wobble;
        } else {
            timeText.POS = God.NOWHERE;
        }


        float tilt = 1f;
        text.ROT = Mathf.Sin(dsine.sine1 * 0.63f) * tilt;
        scoreText.ROT = Mathf.Sin(dsine.sine1 * 0.63f + 120) * tilt;
        timeText.ROT = Mathf.Sin(dsine.sine1 * 0.63f + 240) * tilt;


        if (multiplayer) {
            text.TEXT = TextBank.Get("all_of_you_died");
        } else {
            text.TEXT = TextBank.Get("you_died");
            if (score > 0)
            {
                // The highscore message appears only in single player, with a nonzero score and
                // local leaderboard support, and it wobbles three times as much.
                if (ScoreSaver.NEW_SCORE && Platform.Features.AreLocalLeaderboardsSupported())
                {
                    text.TEXT = "new highscore!!";
                    text.POS = CameraBrain.POS + Vector2.up * 2 + dsine.Dir(0) * (wobble * 3);
                }
            }
        }

        if (ALLOW_INPUT) {
            for (int i = 0; i < God.IKKS.Count; i++) {
                Ikk ikk = God.IKKS[i].IKK;
                // Any player's jump loads the lair. The dead music is stopped first if it is still
                // held.
                if (God.ButtonOnDown(ikk.controlid, "jump")) {
                    if (while_dead_sfx != null) {
                        while_dead_sfx.Stop();
                        while_dead_sfx = null;
                    }
                    SFXBrain.Play("ui/pauseEnterDeathsLair", God.IKKS[i]);
                    GameSettings.LoadLevel(GameSettings.DEATHSLAIR_NAME);
                }
            }
        } else {
            // The delay counts down only while input is not yet allowed.
            inputDelay -= Time.deltaTime;
        }

        
    }

    public static void GameOver() {
        GameStats.SaveStats();

        SubmitScore();

        inst.inputDelay = .75f;

        TextParameterBank.score = inst.score;
        TextParameterBank.time = Uhh.Time(inst.time);

        // A zero score blanks both the score line and the time line.
        if (inst.score == 0) {
            inst.scoreText.TEXT = "";
            inst.timeText.TEXT = "";
        } else {
            inst.scoreText.GetComponent<I2.Loc.Localize>().OnLocalize(true);
            inst.timeText.GetComponent<I2.Loc.Localize>().OnLocalize(true);
        }


        inst.while_dead_sfx = SFXBrain.Play("mjusic/whiledead", inst);
    }

    public static void SubmitScore() {
        // The totals are reset first. Score and kills are summed across players, while time and
        // levels take the highest value. Jumps, dashes and headbops keep only the last player's
        // values.
        inst.kills = inst.levels = inst.score = inst.time = 0;
        inst.multiplayer = God.IKKS.Count > 1;

        for (int i = 0; i < God.IKKS.Count; i++) {
            Ikk ikk = God.IKKS[i].IKK;
            inst.time = Mathf.Max(ikk.STATS.Val(IkkStats.time), inst.time);
            inst.score += ikk.STATS.Val(IkkStats.score);
            inst.kills += ikk.STATS.Val(IkkStats.kills);
            inst.levels = Mathf.Max(inst.levels, ikk.STATS.Val(IkkStats.levelsBeat));

            inst.jumps = ikk.STATS.Val(IkkStats.jumps);
            inst.dashes = ikk.STATS.Val(IkkStats.dashes);
            inst.headbops = ikk.STATS.Val(IkkStats.headbops);

            // Highscores are saved only in single player.
            if (!inst.multiplayer) {
                ScoreSaver.UpdateHighscore(ikk.STATS);
            }
        }
    }
}
