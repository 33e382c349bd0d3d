/*
 * Draws a tile as several fragment sprites that fly in, take on a light's colour, and shrink away
 * once TileLight stops calling LightUp. Start picks a sprite. Unless block animations are
 * disabled, it also builds spriteCount child renderers and destroys the tile's own renderer.
 * LightUp may come from several lights in one frame: on the first lighting it resets the
 * fragments, it adds a colour to each fragment's running sum, and it refreshes the lifetime.
 * Update averages those sums and eases colours and transforms, growing the scale while time
 * remains and shrinking it afterwards. A static map from GameObject to instance lets lights find
 * tiles from their colliders.
 */
using System.Collections.Generic;
using UnityEngine;
using static Uhh;

public class SolidVisuals : MonoBehaviour {
  public List<Sprite> sprites = new List<Sprite>();
  public bool          randomDirection     = true; //show in different directions
  public bool          randomMirrored      = true; //randomly flip sprites
  public int           spriteCount         = 3;
  public bool          playSFX             = true;
  public AnimationStyle animStyle;
  public bool          dimmed;         //for background blocks to have a cooler blue
  public bool          customRotation; //don't apply rotation, set elsewhere
  /* TYPE */
  public TileType tileType;

  public enum AnimationStyle { chaotic, fromBelow, fromAbove, fromSource, towardsSource, breakable };
  public enum TileType { caves, grass, underwater, guts, death };

  private List<TileSprite> tiles = new List<TileSprite>();

  //describes a sprite for a tile
  private class TileSprite {
    public SpriteRenderer ren;
    public Quaternion     rotationoffset = Quaternion.identity;
    public int            renangle       = 0;
    public float          hueoffset;
    public Vector3        colorTarget;
    public float          hits; //how much stuff shines on it
    //animation
    public Vector2   targetpos;
    public Vector2   randomoffset; //initial offset for fun animation
    public Vector2   scale = Vector2.one;
    //transform component for quick access
    public Transform transform;
  }

  private DoubleSine dsine;

  private Solid   solid;
  private bool    hasSolid;

  private Vector2 pushPosition; //some kind of a weighted position between all light sources

  public Vector2 POS {
    get { return transform.position; }
    set { transform.position = value; }
  }

  public float ROT {
    get { return transform.rotation.eulerAngles.z; }
    set { transform.rotation = Quaternion.Euler(0, 0, value); }
  }

  private SpriteRenderer ren;

  //get (is it time to die?)
  public bool DEAD {
    // A tile without a Solid component never reports dead; otherwise it follows the Solid.
    get {
      if (!hasSolid) return false;
      return solid.DEAD;
    }
  }

  public Color COLOR {
    get {
      // Once fragments exist, the first fragment's colour stands for the tile; with block
      // animations disabled there are no fragments, so the tile's own renderer is read.
      if (tiles.Count > 0) return tiles[0].ren.color;
      return ren.color;
    }
  }

  void Start() {
    dsine = new DoubleSine();
    solid = GetComponent<Solid>();
    hasSolid = solid != null;
    ren = GetComponent<SpriteRenderer>();
    // A random entry from sprites replaces the renderer's sprite; with an empty list the sprite
    // already set is kept.
    if (sprites.Count > 0)
      ren.sprite = sprites[Random.Range(0, sprites.Count)];
    pushPosition = POS;
    if (!GameSettings.DISABLEBLOCKANIMATIONS) {
      // Fragments copy the chosen sprite, then the tile's own renderer is removed so that only the
      // fragments draw.
      SetupSprite(ren.sprite);
      Destroy(ren);
    }
  }
  
  private void OnEnable() {
    if(map == null) {
      // The first enabled instance creates the map, and every instance shares it; Dictionary.Add
      // throws if the same GameObject is registered twice.
      map = new Dictionary<GameObject, SolidVisuals>();
    }
    map.Add(gameObject, this);
  }

  private void OnDisable() {
    map.Remove(gameObject);
  }

  private static Dictionary<GameObject, SolidVisuals> map;
  public static SolidVisuals Find(GameObject gameobject) {
    // Objects with no enabled SolidVisuals give null, so callers must check the result, as
    // TileLight does.
    if(!map.TryGetValue(gameobject, out var result)) {
      return null;
    }

    return result;
  }

  private bool  lit;
  private float scale;
  private float sine;
  private float sinespeed;
  private float time;
  private float scaleincreasespeed;
  /* UPDATE COOLDOWN */
  private float updateCooldown;
  /* OPTIMIZATION */
  private float onscreenCheckDelay;
  private bool  offscreen;
  float combovalue;

  public int indexoffset;

  void Update() {
    // An unlit tile does no work at all; LightUp sets lit, and the extinguish branch clears it.
    if (!lit) return;
    if (GameSettings.PAUSED) return;

    CheckIfOnScreen();
    if (offscreen) return;

    /* EXTINGUISH */
    if (time < 0) {
      /* decay? */
      scale = Mathf.Lerp(scale, 0, 0.1f);
      // Scale shrinks by a tenth per frame, so from 1 it drops below 0.025 after about 36 frames;
      // the tile then snaps dark, hides the fragments and rolls a fresh growth speed of 0.3 to 0.7
      // per second.
      if (scale < 0.025f) {
        lit = false;
        for (int i = 0; i < tiles.Count; i++)
          tiles[i].transform.localScale = Vector2.zero;
        scale               = 0;
        scaleincreasespeed  = Random.Range(0.3f, 0.7f);
        combovalue          = 0;
      }
    }
    else { /* time is left */
      scale +=  Time.deltaTime * scaleincreasespeed;
      // Reaching full scale arms the cooldown that is checked in the fragment loop.
      if (scale > 1) {
        scale          = 1;
        updateCooldown = 0.5f;
      }

      time -= Time.deltaTime;
    }

    if (updateCooldown > 0) updateCooldown -= Time.deltaTime;

    const float sinefactor = 0.2f;
    sine += Time.deltaTime * sinespeed;
    if (sine > 6.28f) sine = 0;

    var isBreakable = hasSolid && solid.breakable;

    //COMBO
    float combobonus = CurrentLevel.IsCHILL || CurrentLevel.IsFRIENDLY ? 0 : combovalue;
    var superlevel   = God.COMBO.CUR_LEVEL_CAPPED * 0.1f;

    //rotate
    dsine.Update(Time.deltaTime * (combobonus * 10f));

    /* FOR EACH SPRITE */

    for (int i = 0; i < tiles.Count; i++) {
      //sprite offset
      var fade =
          Mathf.Clamp01((scale * ((i + 1) + 2 - i * 0.3f))) -
          i * 0.1f * superlevel;
      // fade, set just above, is how far fragment i is through its reveal. The multiplier is 3,
      // 3.7 and 4.4 for i = 0, 1, 2, so at scale 0.1 they read 0.3, 0.37 and 0.44. The combo level
      // then subtracts more from the later fragments.
      var   speed     = sine + 6.28f * (1f / tiles.Count) + i;

      Vector2 targetposition = tiles[i].transform.position;
      // Each frame the base position moves a fifth of the way from where the fragment is toward
      // its rest spot around POS.
      targetposition = Vector2.Lerp(targetposition, POS + tiles[i].targetpos, sinefactor);
      
      var cbonus = Vector2.zero;
      // Under a combo the fragments orbit on the double sine. The offset shrinks to nothing at
      // full scale and is quartered for breakable solids.
      if (combobonus > 0) {
        var cb = isBreakable ? combobonus * 0.25f : combobonus;
        cbonus = new Vector2(Mathf.Sin(i * 1.68f + dsine.sine1), Mathf.Cos(i * 1.68f + dsine.sine2)) *
                 (cb * (1f - scale) * 0.25f);
        targetposition += cbonus;
      }

      //color shifting
      if (tiles[i].hits > 1) {
        // This averages all LightUp calls since the last frame. With hits at 3, the summed colour
        // is divided by 3 and hits is set to 1, so the next call blends half and half with this
        // average.
        tiles[i].colorTarget *= (1f / tiles[i].hits);
        tiles[i].hits        =  1;
      }

      Color target = new Color(Mathf.Clamp01(tiles[i].colorTarget.x), Mathf.Clamp01(tiles[i].colorTarget.y),
          Mathf.Clamp01(tiles[i].colorTarget.z));
      // Channels are clamped, tinted by the scheme's tile modifier and pulled most of the way to
      // the background when dimmed. They are then eased a tenth per frame, scaled by timeScale, so
      // colours freeze when time stops.
      target = Color.Lerp(target, ColorScheme.TILEMOD, ColorScheme.TILEMODAMOUNT);
      if (dimmed) target = Color.Lerp(target, ColorScheme.BGC, 0.75f);
      tiles[i].ren.color = Color.Lerp(tiles[i].ren.color, target, 0.1f * Time.timeScale);

      /* FOR EACH SOLID
       * REACTIVATE IF THEY'RE BROKEN */
      if ((updateCooldown <= 0 || combovalue > 0) || isBreakable) {
        if (animStyle == AnimationStyle.chaotic) {
          // The chaotic offset is scaled by 0.5 × (1.025 − fade), which goes from about 0.51 at
          // fade 0 to 0.0125 at fade 1.
          tiles[i].transform.position = targetposition + SineVector(fade * 3.14f + speed) * (0.5f * (1.025f - fade));
        }
        else {
          // Other styles slide from the start offset rolled in LightUp onto the target as fade
          // goes from 0 to 1.
          tiles[i].transform.position =
              Vector2.Lerp(targetposition + tiles[i].randomoffset, targetposition, fade);
        }

        if (!customRotation) {
          var rotFrom = tiles[i].rotationoffset;
          var rotTo   = Rotation(VectorFromAngle(tiles[i].renangle) + cbonus);
          // Rotation turns from the random angle set on lighting toward renangle, tilted by the
          // combo offset.
          tiles[i].transform.rotation = Quaternion.LerpUnclamped(rotFrom, rotTo, fade);
        }

        tiles[i].transform.localScale = Vector2.Lerp(Vector2.zero, tiles[i].scale, fade);
      }
    }

    // combovalue counts down one per second; LightUp raises it again through Max, and the
    // extinguish branch zeroes it.
    combovalue -= Time.deltaTime;
  }

  private void CheckIfOnScreen() {
    onscreenCheckDelay -= Time.deltaTime;

    // Visibility is rechecked only every 0.25 to 0.5 s, with a random delay so that tiles spread
    // their checks over frames; 5 is the margin passed to Offscreen.
    if (onscreenCheckDelay < 0) {
      //check ofscreen
      offscreen = Offscreen(POS, 5);
        
      //set delay
      onscreenCheckDelay = Random.Range(0.25f, 0.5f);
    }
  }

  private void SetupSprite(Sprite sprite) {
    ren.sortingOrder = -1000 + Random.Range(0, 250);

    for (int i = 0; i < spriteCount; i++) {
      TileSprite sp = new TileSprite();
      var        go = new GameObject("sprite");
      go.transform.SetParent(transform);
      go.transform.localPosition = Vector2.zero;
      // Fragments start at zero scale in the background colour, so they stay invisible until
      // LightUp and Update grow them.
      go.transform.localScale    = Vector2.zero;
      sp.ren        = go.AddComponent<SpriteRenderer>();
      sp.ren.sprite = sprite;
      sp.ren.color  = ColorScheme.BGC;
      sp.transform  = go.transform;

      //support color calc
      sp.colorTarget = new Vector3(ColorScheme.BGC.r, ColorScheme.BGC.g, ColorScheme.BGC.b);
      sp.hits        = 0;

      tiles.Add(sp); //done

      //make custom rotation if random direction
      if (randomDirection)
        sp.renangle = Random.Range(0, 4) * 90 + Mathf.RoundToInt((Random.Range(-1f, 1f)) * 13);
      else sp.renangle = 0;

      //mirroring
      if (randomMirrored && Chance(50))
        sp.scale = new Vector2(-1, 1);
    }

    sine = RandomSine();
    sinespeed = Random.Range(0.1f, 0.3f);
  }

  public void LightUp(Vector2 pos, Color c, float value, float combovalue) {
    //push position
    pushPosition = Vector2.Lerp(pushPosition, pos, 0.5f);

    /* SFX PLAY */
    if (playSFX && !lit && IntroOverlay.OUTROOVER && IntroOverlay.INTROOVER) {
      if (tileType == TileType.caves) SFXBrain.Play("sfx/tiles/tileCave", this, "", 0, "", 0);
      if (tileType == TileType.grass) SFXBrain.Play("sfx/tiles/tileRobot", this, "", 0, "", 0);
      if (tileType == TileType.guts) SFXBrain.Play("sfx/tiles/tileGuts", this, "", 0, "", 0);
      if (tileType == TileType.underwater) SFXBrain.Play("sfx/tiles/tileWater", this, "", 0, "", 0);
      if (tileType == TileType.death) SFXBrain.Play("sfx/tiles/tileDeath", this, "", 0, "", 0);
    }

    // Max lets the strongest light win: a light at distance 2 with range 6 passes 0.67, and a
    // weaker call later in the same cycle cannot lower it.
    scale = Mathf.Max(scale, value);
    this.combovalue = Mathf.Max(this.combovalue, combovalue);

    Color.RGBToHSV(c, out var hue, out var saturation, out var brightness);
    // The level colour offset rotates the hue and wraps it, so 0.9 + 0.2 gives 0.1.
    hue = (hue + CurrentLevel.COLOR_OFFSET) % 1.0f;
    for (int i = 0; i < tiles.Count; i++) {
      // Only the first call after going dark re-rolls start offsets, rest spots, hue jitter and
      // rotation, and resets the colour sums; later calls while lit only add colour.
      if (!lit) {
        if (animStyle == AnimationStyle.chaotic)
          tiles[i].randomoffset = Uhh.RandomVector(1) * 0.75f;

        if (animStyle == AnimationStyle.fromAbove)
          tiles[i].randomoffset = (Vector2.up + Uhh.RandomVector(0.25f)) * 0.75f;

        if (animStyle == AnimationStyle.fromBelow)
          tiles[i].randomoffset = (Vector2.down + Uhh.RandomVector(0.25f)) * 0.75f;

        if (animStyle == AnimationStyle.fromSource)
          tiles[i].randomoffset = (pos - POS) * 0.125f + Uhh.RandomVector(0.25f /* NOISE */);

        if (animStyle == AnimationStyle.towardsSource)
          tiles[i].randomoffset = ((POS - pos).normalized + Uhh.RandomVector(0.25f /* NOISE */)) * 0.75f;

        if (animStyle == AnimationStyle.breakable)
          tiles[i].randomoffset = Uhh.RandomVector(0.25f);

        //set target pos
        tiles[i].targetpos = Uhh.RandomVector(0.1f);
        tiles[i].hueoffset = Random.Range(-1f, 1f) * 0.05f;

        //reset things to good values
        tiles[i].transform.position  = POS + tiles[i].targetpos + tiles[i].randomoffset;
        tiles[i].transform.localScale = Vector2.zero;
        if (!customRotation)
          tiles[i].transform.rotation = tiles[i].rotationoffset = Uhh.Rotation(Random.Range(0, 360));
        tiles[i].ren.color          = ColorScheme.BGC;
        tiles[i].colorTarget        = new Vector3(ColorScheme.BGC.r, ColorScheme.BGC.g, ColorScheme.BGC.b);
        tiles[i].hits               = 0;

        //sorting order
        tiles[i].ren.sortingOrder = -500 + indexoffset + Random.Range(i * 50, i * 50 + 50);
      }

      // Later fragments take more of the light's saturation and brightness. With 3 fragments,
      // fragment 0 gets 0.4 and 0.38 of them and fragment 2 gets 0.8 and 0.75.
      var fragmentOffset = (float) (i + 1) / tiles.Count;
      float saturationBonus = (fragmentOffset * 0.6f + 0.2f) * saturation; //decides how much of saturation is added alongside fragments
      float brightnessBonus = (fragmentOffset * 0.55f + 0.2f) * brightness; //decides how much of brightness is added alongside fragments

      // At combo level 10 or higher and with 3 fragments, the factors rise to 0.97–1.3 for
      // saturation and 0.73–1.0 for brightness.
      if (God.COMBO.CUR_LEVEL >= 10) {
        saturationBonus = (fragmentOffset * 0.5f + 0.8f) * saturation; //decides how much of saturation is added alongside fragments
        brightnessBonus = (fragmentOffset * 0.4f + 0.6f) * brightness; //decides how much of brightness is added alongside fragments
      }
      
      if (hasSolid && solid.breakable)
        saturationBonus *= 0.7f;
      
      
      var col = Color.HSVToRGB((hue + tiles[i].hueoffset) % 1.0f, saturationBonus, brightnessBonus);
      tiles[i].colorTarget += new Vector3(col.r, col.g, col.b);
      // Each call adds to the sum and increments hits, and Update divides the sum by hits.
      tiles[i].hits++;
    }

    /* GO AND LIVE IF NOT LIVE */
    if (!lit) {
      lit = true;
    }

    /* TIME OF WHEN SOLID DIES */
    time = Random.Range(0.2f, 0.5f);
  }
}
