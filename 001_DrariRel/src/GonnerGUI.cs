/*
 * Drives one player's HUD panel, keeping it in step with that player's state each frame. Start
 * creates every text object through Skriva. LateUpdate then places the panel relative to the
 * camera and copies the player's head, gun, ammo, backpack, coins and death count into icons, bars
 * and colors. Update runs the timers for the help and pickup texts and hides all texts during the
 * final boss overlay. ammoText serves two purposes: it shows the gun's ammo, or the death count
 * when the player is dead and more than one player exists. DisplayPickupText and WipePickupText
 * are the entry points for floating pickup messages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GonnerGUI : MonoBehaviour
{
    public GUIPart background;
    public SpriteRenderer backgroundDark;

    public SpriteRenderer background2;
    public SpriteRenderer backgroundDark2;

    public GUIPart deadIcon;
    public GUIPart headIcon;
    private float headBlinkTimer;
    public GUIPart gunIcon;
    public ProgressBar ammoBar;
    SkrivaObject ammoText;
    SkrivaObject ammoModText;
    public GUIPart backpackIcon;

    public GUIPart coinIcon;
    SkrivaObject coinText;
    public Vector2 coinTextOffset = Vector2.right;
    SkrivaObject helpText;
    SkrivaObject pickupText;
    /// <summary>
    /// Holds the coin count from the previous frame so a gain can be detected.
    /// </summary>
    int coinMem;

    public List<GUIPart> upgrades = new List<GUIPart>();
    float pickupTextTimer;
    Transform pickupTextPosition;

    public int playerID;

    public Ikk ikk;

    SkrivaObject hudText;
    float hoverTimer;
    bool displayingHelp;

    float helptexttimer;
    bool firstFrame = true;

    public Vector2 POS{
        get{return transform.position;}
        set{transform.position = value;}
    }
    public float ROT{
        get{return transform.rotation.eulerAngles.z;}
        set{transform.rotation = Quaternion.Euler(0,0,value);}
    }

    Color DarkenedIkkColor()
    {
        return Color.Lerp(ikk.PlayerColor(), ColorScheme.SHADOW, 0.85f);
    }

    void Start()
    {
        coinText = GUIText();
        coinText.SetFontsize(36);
        ammoText = GUIText();
        ammoText.SetAlignment(TextAlignmentOptions.Right);
        ammoModText = GUIText();

        hudText = GUIText();
        hudText.AddShadow();
        hudText.SetColor(ColorScheme.BULLET);
        hudText.SetAlignment(TextAlignmentOptions.Center);

        helpText = GUIText();
        helpText.SetColor(ColorScheme.BULLET);
        helpText.SetAlignment(TextAlignmentOptions.Center);

        pickupText = GUIText();
        pickupText.SetAlignment(TextAlignmentOptions.Center);
        pickupText.SetColor(Color.clear);
        pickupText.AddShadow();
        firstFrame = true;
    }

    public float scale = 2;
    void LateUpdate()
    {
        // Nothing runs until Start has created the texts.
        if (coinText == null || ammoText == null) return;

        // A panel without a player removes its own text objects too, because GUIText creates them
        // outside this hierarchy.
        if (ikk == null)
        {
            Destroy(coinText.gameObject);
            Destroy(ammoText.gameObject);
            Destroy(ammoModText.gameObject);
            Destroy(helpText.gameObject);
            Destroy(hudText.gameObject);
            Destroy(pickupText.gameObject);
            if (pickupTextPosition != null) Destroy(pickupTextPosition.gameObject);
            Destroy(gameObject);
            return;
        }
        else
        {
            // playerID is rebuilt every frame as the player's index in God.IKKS, or stays -1 if
            // the player is not there. SetGUI is also reissued every frame.
            playerID = -1;
            if (ikk != null)
            {
                ikk.SetGUI(this);

                for (int i=0;i<God.IKKS.Count;i++)
                {
                    if (God.IKKS[i].IKK == ikk)
                    {
                        playerID = i;
                        break;
                    }
                }
            }
            else
            {
                print("gui has no player on start!");
                return;
            }
        }

        Color brightIkkColor = ColorScheme.Player(ikk.COLOR_ID);
        // Panels are offset by half a camera width per player index. Index 0 gives (0-2)*0.5 = -1,
        // index 1 gives -0.5, index 2 gives 0 and index 3 gives 0.5, each multiplied by
        // OrthoWidth.
        float xpos = (playerID-2) * 0.5f;
        // The first LateUpdate always parks the panel at God.NOWHERE, as does any frame with the
        // HUD turned off.
        if (GameSettings.SHOWHUD == false || firstFrame) POS = God.NOWHERE;
        else POS = CameraBrain.POS + xpos * Vector2.right * CameraBrain.OrthoWidth();
        firstFrame = false;

        if (God.IKKS.Count > 1)
        {
            deadIcon.SetColor(ikk.dead? ikk.anim.COLOR : Color.clear);
        }
        // The dead icon appears only in multiplayer. A single player always falls through to the
        // clear branch below.
        if (ikk.dead && God.IKKS.Count > 1)
        {
            if (PlayerDeathBrain.ALLOW_RESPAWN)
            {
                deadIcon.SetColor(brightIkkColor);
                deadIcon.transform.localScale = Vector3.Lerp(deadIcon.transform.localScale, Vector3.one * 0.6f, 0.1f);
            }
            else
            {
                deadIcon.SetColor(Color.Lerp(ColorScheme.SHADOW, brightIkkColor, 0.75f));
                deadIcon.transform.localScale = Vector3.one * 0.4f;
            }

            // The death count reuses ammoText and switches it to bottom alignment. If a gun is
            // still equipped, the gun section below overwrites its position and text in the same
            // frame.
            if (ikk.DEATHS > 1)
            {
                ammoText.SetAlignment(TextAlignmentOptions.Bottom);
                ammoText.POS = deadIcon.POS;
                ammoText.ROT = deadIcon.ROT;
                ammoText.TEXT = ikk.DEATHS+"";
                ammoText.SetColor(Color.Lerp(brightIkkColor, ColorScheme.SHADOW, 0.5f));
            }
            else
            {
                ammoText.TEXT = "";
            }
        }
        else
        {
            deadIcon.transform.localScale = Vector3.one * 0.8f;
            deadIcon.SetColor(Color.clear);
        }
        
        if (ikk.HasGear(IkkGear.GearType.head))
        {
            Head head = ikk.GetGear(IkkGear.GearType.head).GetComponent<Head>();
            headIcon.SetSprite(head.AGENT.ANIM.REN.sprite, head.AGENT.ANIM.COLOR);
            // A head at zero HP blinks every 1.75 seconds, and each blink also bumps the head's
            // own animation scale to 1.25.
            if (head.HP == 0)
            {
                headBlinkTimer -= Time.deltaTime;
                if (headBlinkTimer < 0)
                {
                    head.AGENT.ANIM.SCALE = new Vector2(1.25f, 1.25f);
                    headIcon.Blink();
                    headBlinkTimer = 1.75f;
                }
            }
        }
        else
        {
            headIcon.SetColor(Color.clear);
            headIcon.Blink();
        }

        float ortho = CameraBrain.OrthoRatio();
        if (ikk.HasGear(IkkGear.GearType.gun))
        {
            Gun gun = ikk.GetGear(IkkGear.GearType.gun).GetComponent<Gun>();
            gunIcon.SetSprite(gun.AGENT.ANIM.REN.sprite, gun.AGENT.ANIM.COLOR);
            // For example, 3 ammo of 12 gives 0.25. Any amount above AMMOMAX clamps to a full bar.
            float ammoRatio = Mathf.Clamp01((float)gun.ammo / gun.AMMOMAX);
            // An overloaded gun shows a full bar in a whitened bullet color, whatever the real
            // ammo count.
            if (gun.OVERLOADED)
            {
                ammoBar.value = 1;
                ammoBar.COLOR = Color.Lerp(ColorScheme.BULLET, ColorScheme.WHITE, 0.75f);
            }
            else
            {
                ammoBar.value = ammoRatio;
                ammoBar.COLOR = ColorScheme.BULLET;
                ammoBar.COLOR = ColorScheme.BULLET;
                ammoBar.background.color = DarkenedIkkColor();
                if (gun.OUTOFAMMO && ikk.SHOOTBUTTONDOWN)
                {
                    gunIcon.Blink();
                    ammoBar.Shake();
                }
            }

            Vector2 ammoBarPos = ammoBar.transform.parent.position;
            ammoBarPos = ammoBar.POS;
            // The bar's rotation minus 90 degrees gives the direction along the bar. The ammo
            // number is placed along it at the background width minus 3.5, scaled by the camera
            // ratio.
            Vector2 ammoDir = Uhh.VectorFromAngle(ammoBar.ROT-90);

            ammoText.POS = ammoBarPos + ammoDir*((ammoBar.background.size.x - 3.5f) * ortho);
            ammoText.ROT = ammoBar.ROT;
            ammoText.TEXT = gun.ammo+"";
            ammoText.SetColorA(Color.Lerp(ColorScheme.BULLET, Color.clear, 0.5f));

            // ammoMod is a multiplier shown as a percent change. A value of 1.25 gives "+25%", 0.9
            // gives "-10%" with the minus sign coming from the number itself, and a value that
            // rounds to 0 shows nothing.
            int ammoModPercent = Mathf.RoundToInt((ikk.ammoMod-1)*100);

            if (ammoModPercent != 0)
            {
                ammoModText.TEXT = "";
                if (ammoModPercent > 0) ammoModText.TEXT += "+";
                ammoModText.TEXT += ammoModPercent + "%";
                ammoModText.SetColor(ColorScheme.PausableColor(ColorScheme.SHADOW));
                ammoModText.POS = ammoBarPos + Vector2.up * ortho * 0.1f + ammoDir*(0.2f*ortho);
                ammoModText.ROT = ammoBar.ROT;
            }
            else
            {
                ammoModText.TEXT = "";
            }

            ammoBar.hide = false;
        }
        else
        {
            gunIcon.SetColor(Color.clear);
            gunIcon.Blink();
            ammoBar.hide = true;
            // A dead player in multiplayer keeps the death count in ammoText. Otherwise the text
            // is cleared, and its alignment goes back to Right, undoing the Bottom alignment set
            // for the death count.
            if (!ikk.dead || God.IKKS.Count == 1)
            {
                ammoText.TEXT = "";
                ammoText.SetAlignment(TextAlignmentOptions.Right);
            }
            ammoModText.TEXT = "";
        }

        if (ikk.HasGear(IkkGear.GearType.backpack))
        {
            Backpack backpack = ikk.GetGear(IkkGear.GearType.backpack).GetComponent<Backpack>();
            backpackIcon.SetSprite(backpack.AGENT.ANIM.REN.sprite, backpack.AGENT.ANIM.COLOR);
        }
        else
        {
            backpackIcon.SetColor(Color.clear);
            backpackIcon.Blink();
        }

        if (ikk.BACKPACK != null)
        {
            coinText.POS = coinIcon.POS + coinTextOffset * ortho;
            coinText.TEXT = ikk.BACKPACK.COINS+"";
            coinIcon.SetColor(ColorScheme.PausableColor(ColorScheme.COIN));
            coinText.SetColor(ColorScheme.PausableColor(ColorScheme.COIN));
            
            // Only gains trigger the particle burst and the blink; losses just update the stored
            // count. Going from 0 to any count on the first frame with a backpack also counts as a
            // gain.
            if (coinMem < ikk.BACKPACK.COINS)
            {
                ParticleBrain.Bloop(coinIcon.transform, coinIcon.POS, Vector2.down+Vector2.right*Random.Range(0f,1f), ColorScheme.COIN);
                coinIcon.Blink();
            }
            coinMem = ikk.BACKPACK.COINS;
        }
        else
        {
            coinText.TEXT = "";
            coinIcon.SetColor(Color.clear);
        }

        background.SetColor(ikk.PlayerColor());
        backgroundDark.color = DarkenedIkkColor();

        // The second background pair copies the first pair's colors only while a backpack exists.
        if (ikk.BACKPACK != null)
        {
            background2.color = background.GetColor();
            backgroundDark2.color = backgroundDark.color;
        }
        else
        {
            background2.color = Color.clear;
            backgroundDark2.color = Color.clear;
        }
    }

    void Update()
    {
        UpdateHelpText();
        UpdatePickupText();
        
        // Hides all texts every frame during the overlay. Nothing shown here sets visible back to
        // true.
        if (GameSettings.FINALBOSS_OVERLAY)
        {
            ammoText.visible = false;
            ammoModText.visible = false;
            coinText.visible = false;
            helpText.visible = false;
            pickupText.visible = false;
            hudText.visible = false;
        }
    }

    void InteractHUD()
    {
        if (GameSettings.PAUSED == false && GameSettings.SHOWHUD)
        {
            hudText.TEXT = "";
            if (ikk.HOVERINGGEAR)
            {
                hoverTimer += Time.deltaTime;
            }
            else
            {
                // Starting at -0.125 makes the juggle hint appear only after the player has
                // hovered gear for 0.125 seconds. The talk sound plays once, when displayingHelp
                // flips on.
                hoverTimer = -0.125f;
            }
            
            if (hoverTimer > 0)
            {
                hudText.TEXT = TextBank.Get("press_juggle");
                if (!displayingHelp) SFXBrain.Play("sfx/player/talk", ikk);
                displayingHelp = true;
            }
            else
            {
                displayingHelp = false;
            }

            hudText.POS = ikk.POS + Vector2.down * 4;
            hudText.SetColor(ikk.anim.COLOR);
        }
        else
        {
            hudText.TEXT = "";
        }
    }

    void UpdateHelpText()
    {
        if (helptexttimer > 0)
        {
            helptexttimer -= Time.deltaTime;
        }
        else
        {
            helpText.TEXT = "";
        }
    }
 
    public void DisplayPickupText(string msg, Vector2 pos)
    {
        if (!GameSettings.SHOW_TEXT)
        {
            return;
        }
        // The anchor is a separate GameObject created on first use. LateUpdate destroys it
        // together with the panel when the player is gone.
        if (pickupTextPosition == null) pickupTextPosition = new GameObject("pickupTextPosition").transform;

        pickupText.POS = pos;
        pickupTextPosition.position = pos;
        pickupText.TEXT = msg;
        pickupText.SetColor(ColorScheme.PausableColor(ColorScheme.GEAR));
        pickupTextTimer = 1.25f;
    }

    public void WipePickupText()
    {
        pickupText.TEXT = "";
        if (pickupTextPosition != null) pickupTextPosition.position = God.NOWHERE;
    }

    void UpdatePickupText()
    {
        // While the HUD is off or the game is paused, the text is cleared but the timer is not
        // advanced. The message therefore stays empty afterwards, and its remaining time runs out
        // unseen.
        if (GameSettings.SHOWHUD == false || GameSettings.PAUSED)
        {
            pickupText.TEXT = "";
        }
        else if (pickupTextTimer > 0)
        {
            pickupTextTimer -= Time.deltaTime;
            // The text rises only while more than 1 of its 1.25 seconds remain, which is the first
            // quarter second. For example, at a timer of 1.2 and a 0.016-second frame it moves
            // 0.2*0.016*20 = 0.064 units, dropping to 0 at 1.
            float vel = Mathf.Max((pickupTextTimer-1)*Time.deltaTime*20f, 0);
            // The anchor exists here, because the timer is only set by DisplayPickupText after
            // that method has created it.
            pickupTextPosition.position += Vector3.up * vel;
            pickupText.POS = pickupTextPosition.position;
        }
        else
        {
            pickupText.TEXT = "";
        }
    }
    
    /// <summary>
    /// Every HUD text starts left-aligned at font size 28, and callers override these settings as
    /// needed.
    /// </summary>
    SkrivaObject GUIText()
    {
        SkrivaObject text = Skriva.CreateText();
        text.SetAlignment(TextAlignmentOptions.Left);
        text.name = "GUI text";
        text.SetFontsize(28);
        return text;
    }
}
